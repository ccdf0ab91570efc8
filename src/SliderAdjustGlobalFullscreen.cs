/*
 * Applies slider values to fullscreen mode: any value above zero means fullscreen and zero or
 * below means windowed, written both to ResolutionSupport and to Unity's Screen.
 */
using UnityEngine;

public class SliderAdjustGlobalFullscreen : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        EventSystem.Connect(gameObject, MenuEvents.SliderProcessedValue, OnSliderProcessedValue);
    }

    void OnSliderProcessedValue(EventData e)
    {
        EventData<int> eSlider = e as EventData<int>;
        bool isFullScreen = (eSlider.Value > 0) ? true : false;

        ResolutionSupport.FullScreen = isFullScreen;
        Screen.fullScreen = isFullScreen;
    }
}
