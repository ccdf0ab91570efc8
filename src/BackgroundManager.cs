/// <summary>
/// Manages background color transitions and scene to scene vfx.
/// 
/// NOTE: This is a scene-independent manager. Only one instance
/// can exist at a time. While any new scene can be loaded and unloaded
/// without causing any issues, only one instance of BackgroundManager should
/// be loaded at a time.
/// </summary>
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Links a scene to a destination. Awake uses scene as a string key and OnSceneLoad looks up
/// Scene.name, so the string this field gives must equal the scene's name or the entry never
/// matches.
/// </summary>
[System.Serializable]
public class BackgroundTransitionDestination
{
    public SceneField scene;
    public BackgroundManager.Destinations destination;
}

/// <summary>
/// The label is what a transition event carries, compared in lower case. Delay is the seconds
/// before the blend and duration is its length in seconds; a duration of zero or less snaps to the
/// target after the delay.
/// </summary>
[System.Serializable]
public class BackgroundTransitionData
{
    public BackgroundManager.Destinations destination;
    public string label = "ENTER LABEL HERE";
    public float delay = 0.2f;
    public float duration = 0.3f;
}

/// <summary>
/// Gradient colours for one destination, written to the material's _TopColor and _BottomColor.
/// </summary>
[System.Serializable]
public class BackgroundColorData
{
    public BackgroundManager.Destinations destination;
    public Color top = Color.white;
    public Color bottom = Color.white;
}

public class BackgroundManager : MonoBehaviour
{
    public enum Destinations
    {
        UNDEFINED = 0,
        SPLASH = 1,

        MENU_MAIN = 10,
        MENU_CREDITS = 11,
        MENU_SETTINGS = 12,
        MENU_GAMEMODE = 13,
        MENU_PVP = 14,
        MENU_PVAI = 15,
        MENU_HOW_TO_PLAY = 16,

        GAME_MAIN = 20,
        GAME_TUTORIAL = 21,
        GAME_PVAI_1 = 22,
        GAME_PVAI_2 = 23,
        GAME_PVAI_3 = 24,
        GAME_PVAI_4 = 25,

        MENU_QUIT_CONFIRM = 30,

        MENU_HOVER_PVAI_1 = 40,
        MENU_HOVER_PVAI_2 = 41,
        MENU_HOVER_PVAI_3 = 42,
        MENU_HOVER_PVAI_4 = 43
    }

    public static BackgroundManager Instance;

    public Image gradientImage;
    public BackgroundTransitionDestination[] sceneDestinations;
    public BackgroundColorData[] colors;
    public BackgroundTransitionData[] transitions;

    /// <summary>
    /// Set from the start of a transition coroutine, delay included, until its blend ends. While it
    /// is true, OnSceneLoad leaves the background alone, so a scene load cannot overwrite a running
    /// blend.
    /// </summary>
    [HideInInspector]
    public bool transitionIsActive = false;
    /// <summary>
    /// Kept so DoTransition can stop a running blend before starting another.
    /// </summary>
    Coroutine activeTransition = null;
    [HideInInspector]
    public Pair<Color, Color> curTargetColor = null;
    [HideInInspector]
    public Color newBot = new Color();
    [HideInInspector]
    public Color newTop = new Color();

    private Material gradientMaterial
    {
        get { return gradientImage.material; }
    }

    /// <summary>
    /// Built from the inspector arrays in Awake; when two entries share a key, the later one wins.
    /// </summary>
    public Dictionary<string, BackgroundManager.Destinations> _sceneDestinations;
    public Dictionary<BackgroundManager.Destinations, BackgroundColorData> _destinationColors;
    public Dictionary<string, BackgroundTransitionData> _labelTransitions;
    /// <summary>
    /// Path of the first active scene, stored before any scene loads and before this object exists;
    /// cleared once Awake has applied it.
    /// </summary>
    static string initialActiveScene = null;

    void Awake()
    {
        GGUtils.SetInstance<BackgroundManager>(ref Instance, this);
        if (gradientImage == null) {
            throw new System.Exception(this + " expected a background image!");
        }

        _sceneDestinations = new Dictionary<string, BackgroundManager.Destinations>();
        foreach (var sd in sceneDestinations) {
            _sceneDestinations[sd.scene] = sd.destination;
        }

        _destinationColors = new Dictionary<BackgroundManager.Destinations, BackgroundColorData>();
        foreach (var c in colors) {
            _destinationColors[c.destination] = c;
        }

        _labelTransitions = new Dictionary<string, BackgroundTransitionData>();
        foreach (var l in transitions) {
            // Lower-casing here and in OnBackgroundTransition makes labels case-insensitive, so
            // "Menu" and "MENU" find the same entry.
            _labelTransitions[l.label.ToLower()] = l;
        }

        // The first scene finishes loading before this object subscribes to sceneLoaded in
        // OnEnable, so its colours are applied here from the path stored before load (while that
        // scene is still loaded; a manager first built in a later scene gets it from sceneLoaded).
        if (initialActiveScene != null && SceneManager.GetSceneByPath(initialActiveScene).IsValid()) {
            OnSceneLoad(SceneManager.GetSceneByPath(initialActiveScene), LoadSceneMode.Single);
            initialActiveScene = null;
        }

        EventSystem.Connect(Game.GameSession, MenuEvents.BackgroundTransition, OnBackgroundTransition);
    }

    void OnEnable()
    {
        Scene currentScene = SceneManager.GetActiveScene();

        SceneManager.sceneLoaded += OnSceneLoad;
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoad;
    }

    /// <summary>
    /// An event whose label has no configured transition is ignored without a message.
    /// </summary>
    void OnBackgroundTransition(EventData evt)
    {
        string transitionLabel = (evt as EventData<string>).Value;
        transitionLabel = transitionLabel.ToLower();
        if (!_labelTransitions.ContainsKey(transitionLabel)) {
            return;
        }

        BackgroundTransitionData data = _labelTransitions[transitionLabel];
        DoTransition(data);
    }

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void OnFirstSceneLoad()
    {
        initialActiveScene = SceneManager.GetActiveScene().path;
    }

    /// <summary>
    /// Snaps to the loaded scene's destination colours with no blend. It changes nothing while a
    /// blend is running, when the scene name has no destination, or when that destination has no
    /// colours; mode is not used.
    /// </summary>
    void OnSceneLoad(Scene scene, LoadSceneMode mode)
    {
        if (transitionIsActive) {
            return;
        }

        if (!_sceneDestinations.ContainsKey(scene.name)) {
            return;
        }

        BackgroundManager.Destinations destination = _sceneDestinations[scene.name];
        if (!_destinationColors.ContainsKey(destination)) {
            return;
        }

        BackgroundColorData color = _destinationColors[destination];
        Color top = color.top;
        Color bottom = color.bottom;
        SetBackgroundGradient(top, bottom);
        curTargetColor = new Pair<Color, Color>(top, bottom);
        newTop = curTargetColor.First;
        newBot = curTargetColor.Second;
    }

    /// <summary>
    /// A destination with no colours only logs and leaves any running blend alone. Otherwise the
    /// running blend is stopped and the new one starts from the colours the material holds now, so
    /// an interrupted blend continues from its mid-point instead of jumping.
    /// </summary>
    private void DoTransition(BackgroundTransitionData transition)
    {
        BackgroundManager.Destinations destination = transition.destination;
        float delay = transition.delay;
        float duration = transition.duration;

        Pair<Color, Color> to = GetDestinationColor(destination);
        if (to == null) {
            Debug.Log("WARNING! Destination " + destination + " has no associated color");
            return;
        }

        if (activeTransition != null) {
            StopCoroutine(activeTransition);
            activeTransition = null;
        }

        activeTransition = StartCoroutine(BackgroundTransition(delay, duration, GetBackgroundGradient(), to));
    }

    IEnumerator BackgroundTransition(float delay, float duration, Pair<Color, Color> from, Pair<Color, Color> to)
    {
        curTargetColor = to;
        transitionIsActive = true;
        if (delay != 0f) {
            yield return new WaitForSeconds(delay);
        }

        // Factor falls from 1 toward 0 and Lerp goes from to toward from, so the first step shows
        // the from colours. With duration 0.3 and 0.1-second frames the factors are about 1, 0.67
        // and 0.33, then curTime reaches about 0 and the loop ends.
        float curTime = duration;
        while (curTime > 0f) {
            float factor = curTime / duration;
            newTop = Color.Lerp(to.First, from.First, factor);
            newBot = Color.Lerp(to.Second, from.Second, factor);
            SetBackgroundGradient(newTop, newBot);
            // Steps by the frame time, so the blend lasts duration seconds at any frame rate.
            curTime -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        // The last loop step still has a factor above 0, so the exact target is written here.
        newTop = to.First;
        newBot = to.Second;
        SetBackgroundGradient(to);
        activeTransition = null;
        transitionIsActive = false;

        yield return null;
    }

    /// <summary>
    /// Returns a new pair, or null when the destination has no colour entry.
    /// </summary>
    public Pair<Color, Color> GetDestinationColor(BackgroundManager.Destinations destination)
    {
        Pair<Color, Color> to = null;
        if (_destinationColors.ContainsKey(destination)) {
            BackgroundColorData color = _destinationColors[destination];
            to = new Pair<Color, Color>(color.top, color.bottom);
        }
        return to;
    }

    // Used by getter/setter to cache background values until a set is called.
    Pair<Color, Color> CachedGradient = null;
    bool CachedGradientIsDirty = true;

    /// <summary>
    /// Reads the shader colours only when a set has happened since the last read; otherwise it
    /// returns the same cached Pair instance.
    /// </summary>
    public Pair<Color, Color> GetBackgroundGradient()
    {
        if (CachedGradientIsDirty) {
            CachedGradientIsDirty = false;
            Color top = gradientMaterial.GetColor("_TopColor");
            Color bottom = gradientMaterial.GetColor("_BottomColor");
            CachedGradient = new Pair<Color, Color>(top, bottom);
        }
        return CachedGradient;
    }

    /// <summary>
    /// Marks the cache dirty instead of updating it, so the next GetBackgroundGradient re-reads the
    /// material; curTargetColor, newTop and newBot are untouched.
    /// </summary>
    public void SetBackgroundGradient(Color top, Color bottom)
    {
        CachedGradientIsDirty = true;
        gradientMaterial.SetColor("_TopColor", top);
        gradientMaterial.SetColor("_BottomColor", bottom);
    }

    public void SetBackgroundGradient(Pair<Color, Color> colors)
    {
        SetBackgroundGradient(colors.First, colors.Second);
    }
}
