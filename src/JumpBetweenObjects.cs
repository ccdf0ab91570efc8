/*
 * Every TimeBetweenJumps seconds this object snaps onto the next entry of JumpObjects, cycling
 * through them, copying position and, when enabled, scale and rotation.
 */
using UnityEngine;

public class JumpBetweenObjects : MonoBehaviour {

	public GameObject[] JumpObjects;
	private int curObjectIndex = 0;
	public float TimeBetweenJumps;
	private float curTime;
	public bool DoScale = true;
	public bool DoRotation = true;


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		curTime -= Time.deltaTime;
		// curTime starts at 0, so the first jump happens on the first frame; the index wraps to 0
		// after the last entry.
		if (curTime <= 0) {
			curTime = TimeBetweenJumps;
			var targetObject = JumpObjects[curObjectIndex];
			curObjectIndex++;
			if(curObjectIndex >= JumpObjects.Length) {
				curObjectIndex = 0;
			}

			if(targetObject != null) {
				JumpToObject(targetObject);
			} else {
				throw(new System.Exception("NULL OBJECT IN JUMP OBJECT ARRAY OF " + this));
			}
		}
	}

	void JumpToObject(GameObject target) {
		transform.position = target.transform.position;
		if(DoScale) {
			transform.localScale = target.transform.localScale;
		}
		if(DoRotation) {
			transform.rotation = target.transform.rotation;
		}
	}
}
