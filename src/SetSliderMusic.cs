/*
 * Seeds the slider in Awake with the sound manager's current music volume.
 */
using UnityEngine;

[RequireComponent(typeof(MenuSlider))]
public class SetSliderMusic : MonoBehaviour
{
    void Awake()
    {
        MenuSlider slider = GetComponent<MenuSlider>();
        slider.Current = SoundManager.Instance.MusicVolume;
    }
}
