/*
 * Central audio player for the game, reached through the static Instance. Start builds one child
 * AudioSource per named sound layer and routes it to that layer's mixer group. Callers then play
 * clips by layer name, either directly, after a delay, or at random from an array. Update pushes
 * the 0 to 10 volume settings to the mixers each frame and flushes per-player attack cues queued
 * in PrioritySystem, so several cues in one frame collapse to one sound each. Coroutines sequence
 * music changes and mixer snapshot transitions, and the pause event switches snapshots only while
 * InGame is set.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour {
    [HideInInspector] public bool Paused;
    public static SoundManager Instance;

    /// <summary>
    /// Volume steps, turned into mixer decibels in Update as (value - 10) * 3; 0 means silent.
    /// </summary>
    public int MusicVolume = 5;
    public int SFXVolume = 10;

    public bool GlobalMute;
    public AudioMixerGroup MusicControl;
    public AudioMixerGroup SFXControl;
    public AudioMixerGroup UIControl;

    public AudioMixerSnapshot GameSnapshot;
    public AudioMixerSnapshot PauseSnapshot;
    public AudioMixerSnapshot MenuSnapshot;
    public AudioMixerSnapshot MenuOutroSnapshot;

    public List<LayerClip> SoundLayer;

    public bool PlayPlaceOnClear;
    public bool PlayLifelineOnTarget = true;
    public bool PlayLifelineOnDestroy;

    private bool NoIntro = true;

    #region Audio Clips
    public AudioClip[] GameMusic;
    public AudioClip GameTransitionMusic;

    public AudioClip GameWinMusic;
    public AudioClip TechBonusClip;
    public AudioClip GameIntroClip;
    public AudioClip PowerIntroClip;
    public AudioClip HealthIntroClip;
    public AudioClip ScoreTallyClip;
    public AudioClip CameraFlyInClip;
    public AudioClip CameraFlyOutClip;
    public AudioClip[] EnterAttackClip;
    public AudioClip[] AttackDestroyClip;
    public AudioClip[] AttackTargetClip;

    public AudioClip[] RandomSingleClearLineClip;
    public AudioClip[] RandomDoubleClearLineClip;
    public AudioClip[] RandomTripleClearLineClip;

    public AudioClip[] GrabTrayAnimation_Clip;
    public AudioClip[] PlaceTrayAnimation_Clip;
    public AudioClip[] AngryAnimation_Clip;
    public AudioClip[] RemoveTrayAnimation_Clip;
    public AudioClip ClearTargetClip;

    public AudioClip TrayContact_Clip;
    public AudioClip LoseAnimation_Clip;
    public AudioClip WinAnimation_Clip;
    public AudioClip[] RandomPlacePieceClip;
    public AudioClip[] RandomInvalidClip;
    public AudioClip[] RandomPickUpClip;
    public AudioClip LoseClip;
    public AudioClip DetonationClip;
    public AudioClip[] RandomChangeSelectionClip;
    public AudioClip PowerDownClip;
    public AudioClip AttackCancelClip;
    public AudioClip StartGameClip;
    public AudioClip PenaltyClip;
    public AudioClip RotateC_Clip;
    public AudioClip RotateCC_Clip;
    public AudioClip LifeLineEliminateClip;
    public AudioClip WastedPowerClip;
    public AudioClip HealthFillIntroClip;
    public AudioClip TutorialSlideClip;

    public AudioClip SplashFallingMirerelClip;
    public AudioClip SplashFilledMirerelClip;

    public AudioClip SplashFallingBrasazaClip;
    public AudioClip SplashFilledBrasazaClip;

    public AudioClip SplashFallingGamepadClip;
    public AudioClip SplashFilledGamepadClip;

    public AudioClip SplashExitClip;

    public AudioClip ButtonSelectClip;
    public AudioClip ButtonHoverClip;
    public AudioClip ButtonEnterClip;
    public AudioClip ButtonDenyClip;
    public AudioClip ButtonBackClip;
    public AudioClip SliderChangeClip;

    public AudioClip CountDownClip;
    #endregion

    /// <summary>
    /// Holds at most one queued clip of each kind per player until the next Update plays them.
    /// </summary>
    private PrioritySystem ClipPriority = new PrioritySystem();
    /// <summary>
    /// Set by PlayClearTarget and consumed in Update, so any number of requests in one frame plays
    /// the clip once.
    /// </summary>
    private bool TriggerClearTarget;

    private bool InGame;
    /// <summary>
    /// Index into GameMusic, 0 to 2; SetGameMusicLevel rejects higher values.
    /// </summary>
    private int gameplayLevel;
    public enum MenuSounds
    {
        BUTTON_SELECT_CLIP,
        BUTTON_HOVER_CLIP,
        BUTTON_ENTER_CLIP,
        BUTTON_DENY_CLIP,
        BUTTON_BACK_CLIP,
        SLIDER_CHANGE_CLIP,
        NONE,
    }

    /// <summary>
    /// Maps each enum value to its clip field; NONE returns null, which PlayOnce ignores, so NONE
    /// plays nothing.
    /// </summary>
    public AudioClip GetMenuSoundClip(MenuSounds sound)
    {
        if (sound == MenuSounds.BUTTON_SELECT_CLIP)
            return ButtonSelectClip;
        if (sound == MenuSounds.BUTTON_HOVER_CLIP)
            return ButtonHoverClip;
        if (sound == MenuSounds.BUTTON_ENTER_CLIP)
            return ButtonEnterClip;
        if (sound == MenuSounds.BUTTON_DENY_CLIP)
            return ButtonDenyClip;
        if (sound == MenuSounds.BUTTON_BACK_CLIP)
            return ButtonBackClip;
        if (sound == MenuSounds.SLIDER_CHANGE_CLIP)
            return SliderChangeClip;
        return null;
    }

    public void PlayMenuSoundClip(MenuSounds sound)
    {
        AudioClip clip = GetMenuSoundClip(sound);
        // Menu sounds go to the SFX layer, while the PlayButton methods below use the UI layer.
        PlayOnce(clip, AudioLayers.SFX);
    }

    void Awake()
    {
        // Instance is passed by ref so this call in Awake can assign it; GameSoundLogic reads it
        // in Start, and PrioritySystem.Update reads it every frame.
        GGUtils.SetInstance<SoundManager>(ref Instance, this);
        EventSystem.Connect(Game.GameSession, GameEvents.GameState.GamePauseStatus, OnPauseStatus);
    }

	// Use this for initialization
	void Start () {
        int count = 0;
        // For each layer without a same-named child, creates a child with an AudioSource and
        // AudioSourceAddon, hands the source to the LayerClip and routes it to the layer's mixer
        // group; layers that already have such a child are skipped entirely.
        foreach (LayerClip clip in SoundLayer)
        {
            string layerName = clip.name;
            bool found = false;
            foreach (Transform child in transform)
            {
                if (child != null && child.gameObject.name.Equals(layerName))
                {
                    found = true;
                }
            }

            if (found) continue;


            GameObject NewLayer = new GameObject(layerName);
            AudioSource source = NewLayer.AddComponent<AudioSource>();
            AudioSourceAddon addon = NewLayer.AddComponent<AudioSourceAddon>();
            UNUSED.VAR(addon);
            NewLayer.transform.parent = gameObject.transform;
            clip.SetAudioSource(source);
            source.outputAudioMixerGroup = clip.mixerGroup;
            clip.Play(true);
            clip.Stop();
            count++;
        }

	}

    void Update()
    {
        // Maps steps to decibels: 10 gives 0 dB and 5 gives -15 dB; UI follows the SFX setting.
        MusicControl.audioMixer.SetFloat("MusicVolume", (MusicVolume - 10) * 3.0f);
        SFXControl.audioMixer.SetFloat("SFXVolume", (SFXVolume - 10) * 3.0f);
        UIControl.audioMixer.SetFloat("UIVolume", (SFXVolume - 10) * 3.0f);


        // Written after the plain values so these win in the same frame: mute or a zero setting
        // forces -80 dB instead of -30.
        if (GlobalMute || SFXVolume == 0) UIControl.audioMixer.SetFloat("UIVolume", -80);
        if (GlobalMute || MusicVolume == 0) MusicControl.audioMixer.SetFloat("MusicVolume", -80);
        if (GlobalMute || SFXVolume == 0) SFXControl.audioMixer.SetFloat("SFXVolume", -80);

        // Plays and clears this frame's queued attack and lifeline cues.
        ClipPriority.Update();
        if (TriggerClearTarget)
        {
            PlayOnce(ClearTargetClip, AudioLayers.SFX);
            TriggerClearTarget = false;
        }
    }

    public void PlayClearTarget()
    {
        TriggerClearTarget = true;
    }

    public void ExitMenu()
    {
        StartCoroutine(GameStartSeq());
    }

    public void EndGame()
    {
        StartCoroutine(EndGameSeq());
    }

    IEnumerator EndGameSeq()
    {
        // Stops game music, waits 3 seconds of scaled time, then loops the win music on the same
        // layer.
        GetLayer(AudioLayers.GameMusic).Stop();
        yield return new WaitForSeconds(3);
        PlayLoop(GameWinMusic, AudioLayers.GameMusic);
    }

    public void TriggerGameMusic()
    {
        // gameplayLevel must be a valid GameMusic index; it is reset to 0 when a game starts.
        PlayLoop(GameMusic[gameplayLevel], AudioLayers.GameMusic);
        if (!Paused)
            SetGameMusicLevel(gameplayLevel, false);
    }

    public void SetGameMusicLevel(int level, bool stopMusic = true)
    {
        // Levels above 2 leave both the level and the music unchanged; stopping the layer lets the
        // next TriggerGameMusic start the new level's clip.
        if (level > 2) return;

        gameplayLevel = level;
        if(stopMusic) GetLayer(AudioLayers.GameMusic).Stop();
    }

    IEnumerator GameStartSeq()
    {
        gameplayLevel = 0;
        // With NoIntro, InGame stays false during the one-second wait, so pause events then only
        // record Paused; the 2-second transition afterwards picks the snapshot matching the latest
        // Paused value.
        if (NoIntro)
        {
            InGame = false;
            GetLayer(AudioLayers.GameMusic).Stop();
            yield return new WaitForSeconds(1);

            // set everything to game
            InGame = true;
            if (Paused)
                PauseSnapshot.TransitionTo(2);
            else
                GameSnapshot.TransitionTo(2);
            yield break;
        }
        // Intro path: the snapshot switches at once, the intro layer starts, and the game music
        // layer starts 12 seconds later.
        if (Paused)
            PauseSnapshot.TransitionTo(0);
        else
            GameSnapshot.TransitionTo(0);
        GetLayer(AudioLayers.GameIntroMusic).Play(false);
        yield return new WaitForSeconds(12);
        GetLayer(AudioLayers.GameMusic).Play(true);
    }

    /// <summary>
    /// The game's music intro, started from the menu entry that starts a game.
    /// </summary>
    public void TriggerIntroStart()
    {
        PlayOnce(GameIntroClip, AudioLayers.GameIntroMusic);
    }

    /// <summary>
    /// After the menu intro audio clip was played, the menu begins play
    /// </summary>
    public void TriggerMenuStart()
    {
        StartCoroutine(TriggerMenuStartRoutine());
    }

    IEnumerator TriggerMenuStartRoutine()
    {
        // After 0.4 seconds the menu snapshot applies at once, and the menu music layer is stopped
        // before it plays, so it starts over even if already playing.
        yield return new WaitForSeconds(0.4f);
        MenuSnapshot.TransitionTo(0);
        GetLayer(AudioLayers.MenuMusic).Stop();
        GetLayer(AudioLayers.MenuMusic).Play(true);
        yield return null;
    }

    void OnPauseStatus(EventData evt)
    {
        // Paused is always recorded; snapshots change only in game, over 0.4 seconds.
        Paused = ((EventData<bool>)evt).Value;
        if (!InGame) return;
        if (Paused)
            PauseSnapshot.TransitionTo(0.4f);
        else GameSnapshot.TransitionTo(0.4f);
    }

    public void LowerMusic()
    {
        // Clamped to 0 to 5, so these two calls can never raise music past -15 dB.
        MusicVolume = Mathf.Clamp(MusicVolume - 1, 0, 5);
    }

    public void RaiseMusic()
    {
        MusicVolume = Mathf.Clamp(MusicVolume + 1, 0, 5);
    }

    public void PlayLoop(AudioClip clip, string layer = AudioLayers.GameMusic)
    {
        // A null clip is ignored; layer must name an entry in SoundLayer, since GetLayer returns
        // null for unknown names.
        if (clip == null) return;
        GetLayer(layer).PlayLoop(clip);
    }

    public void PlayOnce(AudioClip clip, string layer = AudioLayers.SFX)
    {
        if (clip == null) return;
        GetLayer(layer).PlayOnce(clip);
    }

    /// <summary>
    /// Play the sound with a slight delay.
    /// </summary>
    public void PlayOnce(AudioClip clip, float delay, string layer = AudioLayers.SFX)
    {
        // The null check runs now, but the clip plays from a coroutine after delay seconds, so it
        // is dropped if this object is deactivated before then.
        if (clip == null) return;

        StartCoroutine(PlayOnceDelay(clip, delay, layer));
    }

    IEnumerator PlayOnceDelay(AudioClip clip, float delay, string layer)
    {
        yield return new WaitForSeconds(delay);
        GetLayer(layer).PlayOnce(clip);
    }

    public void PlayOnce(AudioClip[] clip, int value, string layer = AudioLayers.SFX)
    {
        // Only the upper end is clamped: with 3 clips, value 5 plays index 2; value must be
        // non-negative and the array non-empty.
        int max = clip.Length;
        if (value >= max) value = max - 1;
        PlayOnce(clip[value], layer);
    }

    public void PlayLifeLineElimation(int player)
    {
        // Queued rather than played; player must be 0 or 1, the size of the cue arrays.
        ClipPriority.CueLifeLineClip[player] = LifeLineEliminateClip;
    }

    public void PlayAttackTargetClip(int player, int value)
    {
        int max = AttackTargetClip.Length;
        if (value >= max) value = max - 1;
        // A second cue for the same player in one frame replaces the first.
        ClipPriority.CueTargetClip[player] = AttackTargetClip[value];
    }

    public void PlayAttackDestroyClip(int player, int value)
    {
        int max = AttackDestroyClip.Length;
        if (value >= max) value = max - 1;
        ClipPriority.CueDestroyClip[player] = AttackDestroyClip[value];
    }

    LayerClip GetLayer(string name)
    {
        // Linear search returning the first layer whose name matches exactly.
        foreach (LayerClip layer in SoundLayer)
        {
            if (layer.name == name) return layer;
        }
        return null;
    }

    public void PlayInvalid()
    {
        PlayRandom(RandomInvalidClip);
    }

    public void PlayButtonSelect()
    {
        PlayOnce(ButtonSelectClip, AudioLayers.UI);
    }

    public void PlayerButtonHover()
    {
        PlayOnce(ButtonHoverClip, AudioLayers.UI);
    }

    public void PlayButtonEnter()
    {
        PlayOnce(ButtonEnterClip, AudioLayers.UI);
    }

    public void PlayButtonDenied()
    {
        PlayOnce(ButtonDenyClip, AudioLayers.UI);
    }

    public void PlayRandom(AudioClip[] clips, string layer = AudioLayers.SFX)
    {
        if (clips.Length == 0) {
            return; 
        }
        // Random.Range with ints excludes the upper bound, so every index in the array is
        // possible.
        int random = Random.Range(0, clips.Length);
        PlayOnce(clips[random], layer);
    }

    /// <summary>
    /// Per-player cue slots for attack and lifeline sounds, filled during the frame and then played
    /// and emptied by SoundManager.Update.
    /// </summary>
    public class PrioritySystem
    {
        public AudioClip[] CueLifeLineClip = new AudioClip[2];
        public AudioClip[] CueTargetClip = new AudioClip[2];
        public AudioClip[] CueDestroyClip = new AudioClip[2];

        public PrioritySystem()
        {

        }

        public void Update()
        {
            bool playLifeOnTarget = SoundManager.Instance.PlayLifelineOnTarget;
            bool playLifeOnDestroy = SoundManager.Instance.PlayLifelineOnDestroy;
            for (int player = 0; player < 2; player++)
            {
                bool target = false;
                bool destroy = false;
                if(CueTargetClip[player] != null)
                {
                    SoundManager.Instance.PlayOnce(CueTargetClip[player], AudioLayers.SFX);
                    target = true;
                }
                if(CueDestroyClip[player] != null)
                {
                    SoundManager.Instance.PlayOnce(CueDestroyClip[player], AudioLayers.SFX);
                    destroy = true;
                }

                if (CueLifeLineClip[player] != null)
                {
                    // The lifeline plays alone when nothing else was cued; otherwise
                    // PlayLifelineOnTarget with a target cue plays it, then PlayLifelineOnDestroy
                    // with a destroy cue. For example, with only a destroy cue, OnTarget true and
                    // OnDestroy false, no lifeline plays.
                    if (!target && !destroy)
                    {
                        SoundManager.Instance.PlayOnce(CueLifeLineClip[player], AudioLayers.SFX);
                    }
                    else
                    {
                        if (playLifeOnTarget && target == true)
                            SoundManager.Instance.PlayOnce(CueLifeLineClip[player], AudioLayers.SFX);
                        else if (playLifeOnDestroy)
                        {
                            if(destroy)
                            SoundManager.Instance.PlayOnce(CueLifeLineClip[player], AudioLayers.SFX);
                        }
                    }
                }

                // All slots are cleared every frame, so cues that were not played are dropped
                // rather than carried over.
                CueTargetClip[player] = null;
                CueDestroyClip[player] = null;
                CueLifeLineClip[player] = null;
            }
        }
    }

}
