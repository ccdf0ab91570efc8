/*
 * Moves the object to MoveTo in world space on Awake; this is the origin by default.
 */
using UnityEngine;

public class RelocateOnAwake : MonoBehaviour {

    public Vector3 MoveTo = new Vector3(0, 0, 0);

	void Awake () {
        transform.position = MoveTo;
	}
}
