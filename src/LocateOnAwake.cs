using UnityEngine;

/// <summary>
/// Sets the local position before any Start runs, so other scripts read the placed position.
/// </summary>
public class LocateOnAwake : MonoBehaviour {

    public Vector3 AwakeLocation;

	// Use this for initialization
	void Awake () 
    {
        transform.localPosition = AwakeLocation;   
	}

}
