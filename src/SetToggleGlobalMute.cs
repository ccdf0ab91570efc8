/*
 * Seeds the toggle's IsOn in Awake from the global mute setting.
 */
using UnityEngine;

public class SetToggleGlobalMute : MonoBehaviour
{
    void Awake()
    {
        ToggleOnCommand toggle = GetComponent<ToggleOnCommand>();
        toggle.IsOn = SoundManager.Instance.GlobalMute;
    }
}
