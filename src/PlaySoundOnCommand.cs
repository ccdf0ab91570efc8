/*
 * Plays a menu sound when this object gets an interaction or command event that carries a command
 * string. Every override whose command matches the string, ignoring case, plays its own clip. If
 * none matched, the default clip plays unless DisableDefault is set.
 */
using UnityEngine;

public class PlaySoundOnCommand : MonoBehaviour
{
    [System.Serializable]
    public class MenuSoundOverride
    {
        public string Command;
        public SoundManager.MenuSounds SoundEffect;
        public MenuSoundOverride(string command, SoundManager.MenuSounds sound)
        {
            this.Command = command;
            this.SoundEffect = sound;
        }
    }

    public SoundManager.MenuSounds DefaultSound;
    /// <summary>
    /// By default "back" maps to the back clip; an array set in the inspector replaces this table.
    /// </summary>
    public MenuSoundOverride[] CommandsToSounds = new MenuSoundOverride[] { new MenuSoundOverride("back", SoundManager.MenuSounds.BUTTON_BACK_CLIP) };
    public bool DisableDefault = false;

    void Start()
    {
        EventSystem.Connect(gameObject, MenuEvents.SelectableInteraction, OnSelectableInteraction);
        EventSystem.Connect(gameObject, MenuEvents.MenuCommandIssued, OnSelectableInteraction);
    }

    void OnSelectableInteraction(EventData e)
    {
        EventData<string> command = e as EventData<string>;
        bool found = false;
        for (int i = 0; i < CommandsToSounds.Length; ++i)
        {
            // The loop does not stop at the first match, so duplicate entries for one command each
            // play a sound.
            if (command.Value.ToLower() == CommandsToSounds[i].Command.ToLower())
            {
                SoundManager.Instance.PlayOnce(
                    SoundManager.Instance.GetMenuSoundClip(CommandsToSounds[i].SoundEffect),
                    "SFX");
                found = true;
            }
        }

        // DisableDefault only suppresses the fallback; matching overrides still play.
        if (!found && !DisableDefault)
        {
            SoundManager.Instance.PlayOnce(
                SoundManager.Instance.GetMenuSoundClip(DefaultSound),
                "SFX"
            );
        }
    }
}
