/*
 * Pushes this scene's CanPause setting to the GameMenuPausing instance in Awake and again in
 * Start, and pauses the game when the application loses focus.
 */
using UnityEngine;

[DefaultExecutionOrder(-2000)]
public class PausableState : MonoBehaviour
{
    public bool CanPause = false;

    void Start() {
        if (GameMenuPausing.Instance) {

            GameMenuPausing.Instance.CanPause = CanPause;
        }
    }

    private void Awake() {
        if (GameMenuPausing.Instance) {
            GameMenuPausing.Instance.CanPause = CanPause;
        }
    }

    private void OnApplicationFocus(bool hasFocus) {
        if (!hasFocus && GameMenuPausing.Instance && !GameMenuPausing.Instance.IsPaused())
            GameMenuPausing.Instance.Pause();
    }

}
