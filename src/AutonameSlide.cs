/*
 * Runs every frame, also in the editor, copying this GameObject's name onto each child grid
 * anchor, effect populator and lazy tile.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AutonameSlide : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		foreach( var anchor in GetComponentsInChildren< WorldGrids.WorldGridAnchor >() )
			anchor.Name = this.name;

		foreach( var populator in GetComponentsInChildren< GridEffectPopulator >() )
			populator.GridName = this.name;

		foreach( var tile in GetComponentsInChildren< WorldGrids.WorldGridTileLazy >() )
		{
			// Lazy tiles are also forced enabled on every pass.
			tile.enabled = true;
			tile.GridName = this.name;
		}
	}
}
