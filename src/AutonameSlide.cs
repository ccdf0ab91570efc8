using UnityEngine;

/// <summary>
/// Runs in the editor too, pushing this object's name into every child anchor, effect populator and
/// lazy tile each frame.
/// </summary>
[ExecuteInEditMode]
public class AutonameSlide : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		foreach( var obj in GetComponentsInChildren< WorldGrids.WorldGridAnchor >() )
			obj.Name = this.name;

		foreach( var obj in GetComponentsInChildren< GridEffectPopulator >() )
			obj.GridName = this.name;

		foreach( var obj in GetComponentsInChildren< WorldGrids.WorldGridTileLazy >() )
		{
			// Forces lazy tiles on so they pick up the name even if left disabled.
			obj.enabled = true;
			obj.GridName = this.name;
		}
	}
}
