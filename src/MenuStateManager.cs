/*
 * Shows one of its child menus at a time by sending the UpdateMenuPositon event, carrying a menu
 * name, to each child MenuLocationManager and each child marked RecieveMenuEventsAsChild. The
 * default menu is shown on the first Update, and a JumpToMenuEvent on the game session switches to
 * another.
 */
using UnityEngine;

public class MenuStateManager : MonoBehaviour {

	public string DefaultMenu;
	private bool initial = false;

	void Awake()
	{
		EventSystem.Connect( Game.GameSession, MenuEvents.JumpToMenuEvent,    this.OnJumpToMenuEvent );	
	}



	// Update is called once per frame
	void Update () 
	{
		// Deferred to the first Update because by then every child's Start, which connects the
		// position handler, has run.
		if( !initial )
		{
			JumpToMenu( DefaultMenu );
			initial = true;
		}
		
	}


	void OnJumpToMenuEvent( EventData evt )
	{
		EventData<string> formatted = (EventData<string>)evt;
		JumpToMenu( formatted.Value );
	}


	public void JumpToMenu( string name )
	{
		MenuLocationManager[] children 
			= gameObject.GetComponentsInChildren<MenuLocationManager>();

		for( int i = 0; i < children.Length; ++i )
		{
			EventSystem.DispatchEvent( children[ i ].gameObject, 
				MenuEvents.UpdateMenuPositon,
				new EventData<string>( name ) );
		}
		RecieveMenuEventsAsChild[] receivers
			= gameObject.GetComponentsInChildren<RecieveMenuEventsAsChild>();
		for( int i = 0; i < receivers.Length; ++i )
		{
			EventSystem.DispatchEvent( receivers[ i ].gameObject, 
				MenuEvents.UpdateMenuPositon,
				new EventData<string>( name ) );
		}
	}

}
