/*
 * Seeds the slider in Awake with 1 when sound is globally muted, otherwise 0.
 */
using UnityEngine;

[RequireComponent(typeof(MenuSlider))]
public class SetSliderGlobalMute : MonoBehaviour
{
    void Awake()
    {
        MenuSlider slider = GetComponent<MenuSlider>();
        slider.Current = (SoundManager.Instance.GlobalMute) ? 1 : 0;
    }
}
