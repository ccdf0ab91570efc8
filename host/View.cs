/*
 * Builds a plain-text snapshot of the running game, one line per fact, in a fixed order: frame and
 * scene, menus, tutorial, drawn texts and images, sound, screen and cheat toggles. Text finds each
 * source itself, mostly through FindObjectsOfType or a singleton Instance, and skips any that is
 * missing. When a GameState exists, it hands the same builder to Game, which appends the tray, the
 * boards and the timers. Nothing in the scene is changed.
 */
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

/// <summary>A text view of what the screen would show.</summary>
public static class View
{
    public static string Text()
    {
        StringBuilder s = new StringBuilder();
        s.AppendLine("== frame " + Time.frameCount + ", active scene " + SceneManager.GetActiveScene().name);
        foreach (MenuStackSystem stack in Object.FindObjectsOfType<MenuStackSystem>())
        {
            MenuContainer top = stack.Peek();
            // The arrow and the selected label appear only when the top menu exists and has items,
            // so an empty menu prints just its name.
            string selected = top == null || top.MenuItems.Count == 0 ? "" : " > " + top.GetSelected().Label;
            s.AppendLine("menu " + stack.StackName + ": " + (top == null ? "(empty)" : top.MenuName + selected));
        }
        MenuStateManager slides = Object.FindObjectOfType<MenuStateManager>();
        if (slides != null)
        {
            // The shown slide is the one whose grid its location manager moved into view.
            MenuLocationManager shown = slides.GetComponentsInChildren<MenuLocationManager>().FirstOrDefault(l => l.transform.parent.Find("Grid").position == l.ActiveLocation);
            // A slide is named by the parent of its location manager; when no grid sits at its
            // active location, the line reads (none).
            s.AppendLine("tutorial: step " + TutorialLogic.Step + ", slide " + (shown == null ? "(none)" : shown.transform.parent.name));
        }
        // A text under a hidden canvas is not drawn.
        foreach (UnityEngine.UI.Text text in Object.FindObjectsOfType<UnityEngine.UI.Text>().Where(t => t.enabled && (t.GetComponentInParent<Canvas>() == null || t.GetComponentInParent<Canvas>().enabled)))
            s.AppendLine("text " + text.name + ": " + text.text);
        // Only enabled images that have a sprite are listed, each by its sprite's name.
        foreach (UnityEngine.UI.Image image in Object.FindObjectsOfType<UnityEngine.UI.Image>().Where(i => i.enabled && i.sprite != null))
            s.AppendLine("image " + image.name + ": " + image.sprite.name);
        SoundManager sound = SoundManager.Instance;
        if (sound != null)
        {
            s.AppendLine("sound: music " + sound.MusicVolume + ", effects " + sound.SFXVolume + ", mute " + sound.GlobalMute
                + string.Concat(sound.GetComponentsInChildren<AudioSource>().Where(a => a.LastOneShot != null).Select(a => ", last " + a.name + " " + a.LastOneShot.name)));
            // Null groups are skipped, and Distinct prints a mixer shared by several groups only
            // once; values are sorted by key so the line reads the same from frame to frame.
            foreach (AudioMixer mixer in new[] { sound.MusicControl, sound.SFXControl, sound.UIControl }.Where(g => g != null).Select(g => g.audioMixer).Distinct())
                s.AppendLine("mixer " + mixer.name + ": " + string.Join(", ", mixer.Values.OrderBy(v => v.Key).Select(v => v.Key + " " + v.Value + " dB")));
        }
        s.AppendLine("screen: " + Screen.width + "x" + Screen.height + (Screen.fullScreen ? ", fullscreen" : ", windowed"));
        if (ToggleDevCheats.Instance != null)
            s.AppendLine("cheats: " + (ToggleDevCheats.Instance.OnSprite.enabled ? "on" : "off"));
        foreach (ToggleKeyboardCheat k in Object.FindObjectsOfType<ToggleKeyboardCheat>())
            s.AppendLine("keyboard slide: " + (k.slideLogic.enabled ? "on" : "off"));
        // Game reads GameState.Instance and PlayerManager.Instance directly, so it is called only
        // when a GameState exists.
        if (GameState.Instance != null)
            Game(s);
        return s.ToString();
    }

    /// <summary>The tray's pieces and each board's cells, top row first, with the player's power.</summary>
    static void Game(StringBuilder s)
    {
        if (SelectionGridLogic.Instance != null)
            s.AppendLine("tray: " + string.Join(" ", SelectionGridLogic.Instance.GetItems().Cast<SelectionItem>().Select(i => i.GetShape())));
        // Boards are read for exactly two players, indices 0 and 1, printed as p1 and p2.
        for (int p = 0; p < 2; p++)
        {
            PowerMeter meter = PlayerManager.Instance.GetPlayerData(p).Meter;
            // A missing meter prints 0.0; the invariant culture keeps a decimal point in every
            // locale, so a power of 2.36 reads 2.4.
            s.AppendLine("board p" + (p + 1) + ", power " + (meter == null ? 0f : meter.Power).ToString("0.0", CultureInfo.InvariantCulture) + ":");
            s.Append(GameState.Instance.GetBoard(p).Region.ToText());
        }
        // A tick counts as lit only when its sprite is almost fully opaque, so a tick still fading
        // in or out is not counted.
        foreach (PlayerTimer timer in Object.FindObjectsOfType<PlayerTimer>())
            s.AppendLine("timer p" + (timer.PlayerIndex + 1) + ": " + timer.GetComponentsInChildren<PowerMeterTick>().Count(t => t.Sprite.color.a > 0.99f) + " of " + timer.TickCount + " ticks lit");
    }
}
