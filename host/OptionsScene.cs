using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public static partial class Scenes
{
    public const string OptionsMenu = "Options Menu";

    /// <summary>
    /// "Options": music and effects volume, mute as a slider and as a toggle, fullscreen and
    /// resolution. Left and right (Menu_Horizontal) move the selected slider; selecting the toggle
    /// issues "mute", which the toggle on the stack object hears. Back (no entry) closes it.
    /// </summary>
    static partial void AddOptionsMenu(MenuStackSystem stack, MenuContainer main)
    {
        Item(main, "Options", OptionsMenu, 5);
        MenuContainer options = Menu(OptionsMenu);
        // Every entry's selection reaches the container, which plays the select sound.
        Add<PlaySoundOnCommand>(options.gameObject);

        GameObject music = Slider(options, "Music", 0);
        Add<SetSliderMusic>(music);
        Add<SliderAdjustMusic>(music, a => a.TextObject = Label("Music Volume", music));

        GameObject effects = Slider(options, "Effects", 1);
        Add<SetSliderSFX>(effects);
        Add<SliderAdjustSFX>(effects, a => a.TextObject = Label("Effects Volume", effects));

        GameObject mute = Slider(options, "Mute", 2, 1);
        Add<SetSliderGlobalMute>(mute);
        Add<SliderAdjustGlobalMute>(mute);

        GameObject toggle = Item(options, "Mute Toggle", "mute", 3).gameObject;
        GameObject muteText = Label("Mute Toggle Text", toggle);
        Add<ToggleOnCommand>(stack.gameObject, t =>
        {
            t.CommandName = "mute";
            t.EventName = MenuEvents.ToggleProceesedValue;
            t.TargetObject = Sprite("Mute Box", toggle, Color.white);
            t.OffSprite = Sprite("Mute Off", toggle, Color.white);
            t.OnSprite = Sprite("Mute On", toggle, Color.red);
        });
        Add<SetToggleGlobalMute>(stack.gameObject);
        Add<ToggleAdjustGlobalMute>(stack.gameObject, t => t.TextObject = muteText);

        GameObject fullscreen = Slider(options, "Fullscreen", 4, 1);
        Add<SetSliderGlobalFullscreen>(fullscreen);
        Add<SliderAdjustGlobalFullscreen>(fullscreen);

        GameObject resolution = Slider(options, "Resolution", 5);
        Add<SetSliderResolution>(resolution, r => r.ResolutionText = Label("Resolution Size", resolution).GetComponent<Text>());
    }

    /// <summary>A slider entry whose indicator runs from its left end to its right end.</summary>
    static GameObject Slider(MenuContainer menu, string label, int index, int max = 10)
    {
        GameObject go = Item(menu, label, label.ToLowerInvariant(), index).gameObject;
        Add<MenuSlider>(go, s =>
        {
            s.SliderMax = max;
            s.StartPos = Obj(label + " Start", go);
            s.EndPos = Obj(label + " End", go);
            s.EndPos.transform.localPosition = new Vector3(2f, 0f, 0f);
            s.SliderIndicator = Obj(label + " Indicator", go);
        });
        Add<ButtonDispatchSliderValues>(go);
        return go;
    }

    static GameObject Label(string name, GameObject parent)
    {
        GameObject go = Obj(name, parent);
        Add<Text>(go);
        return go;
    }

    static GameObject Sprite(string name, GameObject parent, Color color)
    {
        GameObject go = Obj(name, parent);
        Add<SpriteRenderer>(go, r => r.color = color);
        return go;
    }

    /// <summary>
    /// The sound the options and menus need, for the core prefab's SoundManager: one mixer whose
    /// music, effects and UI groups carry the exposed volumes, a layer per AudioLayers name routed
    /// to its group, and the menu clips (blank).
    /// </summary>
    public static void SetUpSound(SoundManager sound)
    {
        AudioMixer mixer = new AudioMixer { name = "Mixer" };
        sound.MusicControl = new AudioMixerGroup { name = "Music", audioMixer = mixer };
        sound.SFXControl = new AudioMixerGroup { name = "SFX", audioMixer = mixer };
        sound.UIControl = new AudioMixerGroup { name = "UI", audioMixer = mixer };
        sound.SoundLayer.Add(new LayerClip { name = AudioLayers.SFX, mixerGroup = sound.SFXControl });
        sound.SoundLayer.Add(new LayerClip { name = AudioLayers.UI, mixerGroup = sound.UIControl });
        sound.SoundLayer.Add(new LayerClip { name = AudioLayers.MenuMusic, mixerGroup = sound.MusicControl });
        sound.SoundLayer.Add(new LayerClip { name = AudioLayers.GameMusic, mixerGroup = sound.MusicControl });
        sound.SoundLayer.Add(new LayerClip { name = AudioLayers.GameIntroMusic, mixerGroup = sound.MusicControl });
        sound.ButtonSelectClip = new AudioClip { name = "Button Select" };
        sound.ButtonHoverClip = new AudioClip { name = "Button Hover" };
        sound.ButtonEnterClip = new AudioClip { name = "Button Enter" };
        sound.ButtonDenyClip = new AudioClip { name = "Button Deny" };
        sound.ButtonBackClip = new AudioClip { name = "Button Back" };
        sound.SliderChangeClip = new AudioClip { name = "Slider Change" };
    }
}
