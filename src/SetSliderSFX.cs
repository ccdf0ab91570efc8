/*
 * Seeds the slider in Awake with the sound manager's current effects volume.
 */
using UnityEngine;

[RequireComponent(typeof(MenuSlider))]
public class SetSliderSFX : MonoBehaviour
{
    void Awake()
    {
        MenuSlider slider = GetComponent<MenuSlider>();
        slider.Current = SoundManager.Instance.SFXVolume;
    }
}
