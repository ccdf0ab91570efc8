using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Moves the audio mixer to Snapshot over TransitionDuration seconds whenever this object raises a
/// selectable interaction event.
/// </summary>
public class TriggerSnapshotOnSelect : MonoBehaviour {
    public AudioMixerSnapshot Snapshot;
    public float TransitionDuration = 0.4f;

    void Awake()
    {
        EventSystem.Connect(this.gameObject, MenuEvents.SelectableInteraction, OnSelect);
    }

    void OnSelect(EventData evt)
    {
        Snapshot.TransitionTo(TransitionDuration);
    }

}
