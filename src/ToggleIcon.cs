using UnityEngine;

/// <summary>
/// Keeps this icon only when its tag matches the current input device.
/// </summary>
public class ToggleIcon : MonoBehaviour {

    // Use this for initialization
    void Start () {
    if (tag != GameModeManager.Instance.GetDeviceInput())
        Destroy(gameObject);
    }
}
