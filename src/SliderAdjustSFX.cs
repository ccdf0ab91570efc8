/*
 * Writes slider values straight into the effects volume and can show the value, times Scalar, as
 * text.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderAdjustSFX : MonoBehaviour
{
    public GameObject TextObject;
    public float Scalar = 10.0f;

    void Start()
    {
        EventSystem.Connect(gameObject, MenuEvents.SliderProcessedValue, OnSliderProcessedValue);
    }

    void OnSliderProcessedValue(EventData e)
    {
        EventData<int> eSlider = e as EventData<int>;

        SoundManager.Instance.SFXVolume = eSlider.Value;
        if (TextObject != null)
        {
            // Value 7 with Scalar 10 shows 70, while the volume itself gets the unscaled 7.
            TextObject.GetComponent<Text>().text = string.Empty + (eSlider.Value * Scalar);
        }
    }
}
