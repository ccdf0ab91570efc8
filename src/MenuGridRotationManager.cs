/*
 * Rotates this object about the Z axis to the angle paired with the name carried by an
 * UpdateMenuPositon event. Names must match exactly; with no match the rotation is left as it is,
 * and with several matches the last one wins.
 */
using UnityEngine;

public class MenuGridRotationManager : MonoBehaviour {

	public NameLocation[] Locations;

	[System.Serializable]
	public class NameLocation
	{
		public string Tag;
		public int NewOrientationDegrees;
	}

	void Start () 
	{
		EventSystem.Connect( gameObject, MenuEvents.UpdateMenuPositon, this.PositionUpdate );	
	}


	void PositionUpdate( EventData e )
	{
		EventData<string> formatted = e as EventData<string>;

		for( int i = 0; i < Locations.Length; ++i )
		{
			if( Locations[ i ].Tag == formatted.Value )
			{
				gameObject.transform.rotation = 
					Quaternion.AngleAxis( Locations[ i ].NewOrientationDegrees, new Vector3( 0, 0, 1) );
			}
		}
	}
}
