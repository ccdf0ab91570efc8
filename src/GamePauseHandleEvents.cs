using UnityEngine;

using System.Linq;

using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
/// <summary>
/// Handles the events relating to game pausing. Will eventauly be included in the MenuStackSystem obj and pausing system pref.
/// </summary>
public class GamePauseHandleEvents : MonoBehaviour
{
    public GameObject MenuStackSystem;

    /// <summary>
    /// Time scale restored when the last menu pop unpauses the game.
    /// </summary>
    public float ActiveTimeScale = 1.0f;

    /// <summary>
    /// The behaviours the pause disabled; resuming enables only these, so those that were off on
    /// purpose stay off.
    /// </summary>
    private List<MonoBehaviour> pausedBehaviours_ = new List<MonoBehaviour>();

    // Use this for initialization
    void Start()
    {
        EventSystem.Connect(gameObject, MenuEvents.PushMenu, OnPush);
        EventSystem.Connect(gameObject, MenuEvents.PopMenu, OnPop);

    }


    /// <summary>
    /// Not connected to any event here.
    /// </summary>
    private void OnAlternateUpdate(EventData e)
    {
        SetPauseState(true);
    }

    private void OnPush(EventData e)
    {
        // Every menu push pauses and every pop unpauses, whatever menu it is.
        SetPauseState(true);
    }

    private void OnPop(EventData e)
    {
        SetPauseState(false);
    }

    /// <summary>
    /// Sets the pause state of everything in game that needs pausing
    /// </summary>
    /// <param name="isPaused"> If true, everything in game is suspended/modified </param>
    public bool SetPauseState(bool isPaused)
    {
        if (isPaused)
        {
            // Pausing sets the time scale to 1, not 0; the freeze comes from disabling behaviours
            // below.
            Time.timeScale = 1.0f;
            EventSystem.DispatchEvent(Game.GameSession, GameEvents.GameState.GamePauseStatus, new EventData<bool>(true));
        }
        else
        {
            Time.timeScale = ActiveTimeScale;
            EventSystem.DispatchEvent(Game.GameSession, GameEvents.GameState.GamePauseStatus, new EventData<bool>(false));
        }

        manglePausables(isPaused);

        // Always returns false, whatever the state.
        return false;

    }


    private void manglePausables(bool isPaused)
    {
        if (!isPaused)
        {
            foreach (MonoBehaviour component in pausedBehaviours_)
                if (component != null)
                    component.enabled = true;
            pausedBehaviours_.Clear();
            return;
        }

        // FindObjectsOfTypeAll also returns inactive objects and assets, so membership in the game
        // scene tree is checked below.
        List<GameObject> allObjs = new List<GameObject>(Resources.FindObjectsOfTypeAll<GameObject>());

        // Only objects under the game scene's roots are toggled, so menu scenes keep running.
        List<GameObject> allRoot = SceneManager.GetSceneByName(StackMenuGlobalRegistry.gameScene_).GetRootGameObjects().ToList();

        List<GameObject> fullTreeFromRoot = new List<GameObject>();

        foreach (GameObject root in allRoot)
        {
            Transform[] childIncludedTransforms = root.GetComponentsInChildren<Transform>();
            foreach (Transform tf in childIncludedTransforms)
            {
                fullTreeFromRoot.Add(tf.gameObject);
            }
        }

        // Roots are already included by GetComponentsInChildren, so this adds duplicates, which
        // only cost time in Contains.
        fullTreeFromRoot = fullTreeFromRoot.Concat(allRoot).ToList();

        
        foreach(GameObject toggleCand in allObjs)
        {

            // Objects with a Camera are skipped so the scene keeps rendering while paused.
            if(fullTreeFromRoot.Contains(toggleCand) && toggleCand.GetComponent<Camera>() == null)
            {
                MonoBehaviour[] behaviours = toggleCand.GetComponents<MonoBehaviour>();
                foreach(MonoBehaviour component in behaviours)
                {
                    // No UI
                    if(isPaused && component.enabled && component.GetType() != typeof(UnityEngine.UI.Image) && component.GetType() != typeof(UnityEngine.UI.Text))
                    {
                        component.enabled = false;
                        pausedBehaviours_.Add(component);
                    }
                }
            }

        }
    }
}
