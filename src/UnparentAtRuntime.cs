/*
 * Detaches this object to the scene root at start, remembering its former parent.
 */
using UnityEngine;

public class UnparentAtRuntime : MonoBehaviour {

	[ ReadOnly ]
	public GameObject previousParent;

	void Start () 
	{
		previousParent = transform.parent.gameObject;
		transform.SetParent( null );
	}

}
