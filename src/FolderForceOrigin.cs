using UnityEngine;

/// <summary>
/// Keeps a folder object at the origin while editing.
/// </summary>
[ExecuteInEditMode]
public class FolderForceOrigin : MonoBehaviour {

	void Update () {
        // Runs only while editing, which needs the script set to execute in edit mode.
        if (!Application.isPlaying)
        {
            transform.localPosition = new Vector3(0, 0, 0);
        }
	}
}
