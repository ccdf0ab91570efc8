/*
 * Seeds the slider in Awake with 1 when fullscreen, otherwise 0.
 */
using UnityEngine;

[RequireComponent(typeof(MenuSlider))]
public class SetSliderGlobalFullscreen : MonoBehaviour
{
    void Awake()
    {
        MenuSlider slider = GetComponent<MenuSlider>();
        slider.Current = (Screen.fullScreen) ? 1 : 0;
    }
}
