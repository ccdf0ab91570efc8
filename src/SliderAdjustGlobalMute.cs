/*
 * Sets global mute from slider values, where any value above zero mutes. Only when moving from
 * muted to unmuted does it play the change sound, after waiting for the next fixed update.
 */
using UnityEngine;
using System.Collections;

public class SliderAdjustGlobalMute : MonoBehaviour
{
    public SoundManager.MenuSounds SoundOnChange = SoundManager.MenuSounds.SLIDER_CHANGE_CLIP;

    // Use this for initialization
    void Start()
    {
        EventSystem.Connect(gameObject, MenuEvents.SliderProcessedValue, OnSliderProcessedValue);
    }

    IEnumerator DelaySlightlyThenPlay()
    {
        // The wait defers playback until after this handler has cleared GlobalMute.
        yield return new WaitForFixedUpdate();
        SoundManager.Instance.PlayMenuSoundClip(SoundOnChange);
    }

    void OnSliderProcessedValue(EventData e)
    {
        EventData<int> eSlider = e as EventData<int>;
        bool oldMute = SoundManager.Instance.GlobalMute;
        SoundManager.Instance.GlobalMute = (eSlider.Value > 0) ? true : false;
        // Muting, or staying unmuted, plays nothing extra here.
        if (eSlider.Value == 0)
        {
            if (oldMute == true)
            {
                StartCoroutine(DelaySlightlyThenPlay());
            }
        }
    }
}
