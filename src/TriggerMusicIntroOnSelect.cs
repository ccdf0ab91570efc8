/*
 * Starts the game intro music when this object's selectable interaction event carries a string
 * matching SuccessEvent, ignoring case.
 */
using UnityEngine;

public class TriggerMusicIntroOnSelect : MonoBehaviour {
    public string SuccessEvent;

    void Awake()
    {
        EventSystem.Connect(gameObject, MenuEvents.SelectableInteraction, OnSelect);
    }

    void OnSelect(EventData evt)
    {
        EventData<string> eID = evt as EventData<string>;
        // Intro and main menu
        if (eID.Value.ToLower() == SuccessEvent.ToLower())
            SoundManager.Instance.TriggerIntroStart();
    }
}
