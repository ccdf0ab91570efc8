/*
 * Applies each processed toggle value to the global mute setting. It writes Yes when muted, or No
 * when not, into the Text component on TextObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleAdjustGlobalMute : MonoBehaviour
{
    public GameObject TextObject;

    void Start()
    {
        EventSystem.Connect(gameObject, MenuEvents.ToggleProceesedValue, OnToggleProceesedValue);
    }

    void OnToggleProceesedValue(EventData e)
    {
        EventData<bool> eToggle = e as EventData<bool>;

        SoundManager.Instance.GlobalMute = eToggle.Value;
        if (eToggle.Value)
            TextObject.GetComponent<Text>().text = "Yes";
        else
            TextObject.GetComponent<Text>().text = "No";
    }
}
