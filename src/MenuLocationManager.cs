/*
 * Moves a menu's Grid between an active and an inactive position and switches its Canvas buttons
 * on or off, identifying the menu by the name of this object's parent. Start finds the Grid and
 * Canvas siblings, parks the Grid at the inactive position and connects the handler. Each
 * UpdateMenuPositon event then shows the menu whose name matches exactly and hides every other
 * one.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuLocationManager : MonoBehaviour {

	public Vector3 ActiveLocation;
	public Vector3 InactiveLocation;
	string managerName;
	Transform gridTransform;
	Transform canvasTransform;

	void Start () 
	{
		managerName = transform.parent.name;
		gridTransform = transform.parent.FindChild( "Grid" );
		canvasTransform = transform.parent.FindChild( "Canvas" );

		gridTransform.position = InactiveLocation;

		EventSystem.Connect( gameObject, MenuEvents.UpdateMenuPositon, this.PositionUpdate );	
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	void PositionUpdate( EventData e )
	{
		EventData<string> formatted = e as EventData<string>;

		if( formatted.Value == managerName )
		{
			gridTransform.position = ActiveLocation;
			Button[] buttons = canvasTransform.GetComponentsInChildren<Button>();

			for( int i = 0; i < buttons.Length; ++i )
			{
				buttons[ i ].interactable = true;
			}
		}
		else 
		{
			gridTransform.position = InactiveLocation;
			Button[] buttons = canvasTransform.GetComponentsInChildren<Button>();

			for( int i = 0; i < buttons.Length; ++i )
			{
				buttons[ i ].interactable = false;
			}
		}
	}
	

}
