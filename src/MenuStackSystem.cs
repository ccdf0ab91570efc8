/*
 * Keeps a stack of MenuContainer menus and drives the top one from input each frame: axis presses
 * move its highlight one step per press, Submit or an arrow key selects, and Back sends a "back"
 * command. A selected item's MenuValue goes through PushCommand, which pushes a registered menu of
 * that name, else dispatches the event mapped to it in Commands, else broadcasts it as
 * MenuCommandIssued for command handlers on this object. Pushes and pops notify the menus below
 * with PushedDown or PoppedUp events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[ System.Serializable ]
public class TextCommand
{
	public string Name;
	public string EventToDispatch;
}

public class MenuStackSystem : MonoBehaviour 
{
	public string StackName;
	public TextCommand[] Commands;
	public bool EnableArrowSelect;
	public List< string > ExeptFromArrows;
	public bool VoidInput = false;
	private Stack< MenuContainer > menus_ = new Stack< MenuContainer >();
	/// <summary>
	/// Filled in Start from Commands, name to event; a repeated name keeps the last entry.
	/// </summary>
	public Dictionary< string, string > commands_ = new Dictionary< string, string >();
	public List< string > EscapePopOmit = new List< string >();

	/// <summary>
	/// Set while a navigation axis is held, so Update moves the highlight only on the frame the
	/// press begins, not on every frame of the hold.
	/// </summary>
	bool last_ = false;

	//if no arrows pressed, select key can be pressed, if arrows pressed
	bool selectDown = false;

	void Awake()
	{
		StackMenuGlobalRegistry.Register( StackName, this );
	}

	void Start()
	{
		for( int i = 0; i < Commands.Length; ++i )
		{
			commands_[ Commands[ i ].Name ] = Commands[ i ].EventToDispatch;
		}

		EventSystem.Connect( gameObject, MenuEvents.PopMenu, this.OnPopEvent );
		EventSystem.Connect( gameObject, MenuEvents.PushMenu, this.OnPushEvent );
		EventSystem.Connect( gameObject, MenuEvents.PopAllMenus, this.OnPopAllMenus );
	}

	void OnPopAllMenus( EventData e )
	{
		while( menus_.Count > 0 )
		{
			PopMenu();
		}
	}

	public void PopAllMenus()
	{
		while( menus_.Count > 0 )
		{
			PopMenu();
		}
	}

	public MenuContainer Peek()
	{
		if( menus_.Count > 0 )
		{
			return menus_.Peek();
		}
		else return null;
	}

	/// <summary>
	/// Stack.ToArray lists the top menu first; an empty stack gives null rather than an empty
	/// array.
	/// </summary>
	public MenuContainer[] GetAsArray()
	{
		if( menus_.Count > 0 )
		{
			return menus_.ToArray();
		}
		else return null;
	}

	public void NextSelection()
	{
		if( menus_.Count > 0 )
		{
			int prevIndex = menus_.Peek().SelectedIndex;
			menus_.Peek().Next();
			int newIndex = menus_.Peek().SelectedIndex;


			// The hover sound plays only when the index actually changed, so a menu whose only
			// active item wraps back onto itself stays silent.
			if( newIndex != prevIndex )
			{
				SoundManager.Instance.PlayerButtonHover();
			}
		}
	}

	public void PrevSelection()
	{
		if( menus_.Count > 0 )
		{
			int prevIndex = menus_.Peek().SelectedIndex;
			menus_.Peek().Prev();
			int newIndex = menus_.Peek().SelectedIndex;


			if( newIndex != prevIndex )
			{
				SoundManager.Instance.PlayerButtonHover();
			}
		}
	}

	public void Select()
	{
		if( menus_.Count > 0 )
		{
			MenuSelectable s = menus_.Peek().GetSelected();
			s.InteractedWith();
			PushCommand( s.MenuValue );
		}	
	}

	void OnPushEvent( EventData e )
	{
		EventData<string> formatted = e as EventData<string>;
		PushCommand( formatted.Value );
	}

	void OnPopEvent( EventData e )
	{
		PopMenu();
	}

	public void PushCommand( string name )
	{
		
		if( menus_.Count > 0 )
		{
			// The outgoing selection's label is sent without the HOVER_ prefix used for hover
			// changes.
			EventSystem.DispatchEvent( Game.GameSession, MenuEvents.BackgroundTransition, new EventData<string>( menus_.Peek().GetSelected().Label ) );
		}

		// A registered menu name takes precedence over a Commands entry with the same name.
		MenuContainer container = MenuRegistry.GetContainer( name );

		if( container != null )
		{
			// Resetting before the push means a reopened menu starts on its lowest-SelectableIndex
			// item.
			container.ResetSelection();
			//old menu needs to recieve a push down
			if( menus_.Count  > 0 )
			{
				MenuContainer[] containers = menus_.ToArray();
				foreach( MenuContainer c in containers )
				{
					EventSystem.DispatchEvent( c.gameObject, MenuEvents.PushedDown, null );
				}
			}
			menus_.Push( container );
			container.OnPush();
		}	
		else if( commands_.ContainsKey( name ) )
		{
			string commName = commands_[ name ];
			if( commName != null )
			{
				EventSystem.DispatchEvent( gameObject, commName, null );
			}
		}
		else 
		{
			EventSystem.DispatchEvent( gameObject, MenuEvents.MenuCommandIssued, new EventData<string>( name ) );
		}
	}

	public void PopMenu()
	{
		if( menus_.Count == 0 )
		{
			return;
		}
		//pop
		menus_.Peek().OnPop();
		menus_.Pop();

		//remaining menus need to recieve a pop up
		if( menus_.Count > 0 )
		{
			MenuContainer[] containers = menus_.ToArray();
			foreach( MenuContainer c in containers )
			{
				EventSystem.DispatchEvent( c.gameObject, MenuEvents.PoppoedUp, null );
			}
		}
	}

	void Update()
	{
		if( VoidInput )
		{
			return;
		}

		if( menus_.Count < 1 )
		{
			return;
		}

		bool nextDown = false;
		bool prevDown = false;

		if( menus_.Peek().NavigateHorizontal )
		{
			// Horizontal axes run opposite to vertical ones: a positive horizontal value steps
			// back, a positive vertical value steps forward.
			prevDown = ( Input.GetAxis( "Horizontal" ) > 0.0f || 
							Input.GetAxis( "p1Horizontal" ) > 0.0f || 
							Input.GetAxis( "p2Horizontal" ) > 0.0f );
			nextDown = ( Input.GetAxis( "Horizontal" ) < 0.0f || 
							Input.GetAxis( "p1Horizontal" ) < 0.0f || 
							Input.GetAxis( "p2Horizontal" ) < 0.0f );
		}
		else 
		{
			nextDown = ( Input.GetAxis( "Vertical" ) > 0.0f || 
							Input.GetAxis( "p1Vertical" ) > 0.0f || 
							Input.GetAxis( "p2Vertical" ) > 0.0f  );
			prevDown = ( Input.GetAxis( "Vertical" ) < 0.0f || 
							Input.GetAxis( "p1Vertical" ) < 0.0f || 
							Input.GetAxis( "p2Vertical" ) < 0.0f  );
		}
		
		if( nextDown )
		{
			if( !last_ )
			{
				NextSelection();
			}
			
			last_ = true;
		}
		else if( prevDown )
		{
			if( !last_ )
			{
				PrevSelection();
			}
			last_ = true;
		}
		else
		{
			last_ = false;
		}

		// With EnableArrowSelect, any nonzero Menu_Vertical_Keyboard value also counts as select
		// unless the top menu's name is in ExeptFromArrows; selectDown then latches so a held key
		// selects only once until both inputs are released.
		if( Input.GetButtonDown( "Submit" ) || 
			( EnableArrowSelect && Input.GetAxis( "Menu_Vertical_Keyboard" ) != 0.0f ) 
			) 
		{
			bool enable = true;
			if( EnableArrowSelect )
			{
				for( int i = 0; i < ExeptFromArrows.Count; ++i )
				{
					if( menus_.Count > 0 &&  menus_.Peek().MenuName == ExeptFromArrows[ i ] )
					{
						enable = false;
					}
				}
			}

			if( EnableArrowSelect )
			{
				if( Input.GetButtonDown( "Submit" )  || enable == true )
				{
					if( !selectDown )
					{
						selectDown = true;
						Select();
					}
				}
			}
			else 
			{
				// Without arrow selection each Submit press selects, with no latch.
				Select();
			}
		}
		else 
		{
			selectDown = false;
		}

		if( Input.GetButtonDown( "Back" ) )
		{
			// Back is refused, with the deny sound, while the top menu's name is listed in
			// EscapePopOmit.
			bool omitCommand = false;
			for( int i = 0; i < EscapePopOmit.Count; ++i )
			{
				if( menus_.Count <= 0 )
				{
					break;
				}
				if( menus_.Peek().MenuName == EscapePopOmit[ i ] )
				{
					omitCommand = true;
				}
			}
			if( !omitCommand )
			{
				// Moves the highlight onto the back item first so its hover visuals show, then
				// routes "back" through PushCommand like any other command.
				StealthMoveToBackButton();
				PushCommand( "back" );
				SoundManager.Instance.PlayOnce( SoundManager.Instance.GetMenuSoundClip( SoundManager.MenuSounds.BUTTON_BACK_CLIP ), "SFX" );
			}
			else
			{
				SoundManager.Instance.PlayOnce( SoundManager.Instance.GetMenuSoundClip( SoundManager.MenuSounds.BUTTON_DENY_CLIP ), "SFX" );
			}
		}
	}

	//this is just so we can do the hover and view stuff, without actually 
	//"selecting" the back button, for the sake of selecting the back button,
	//which does silly things like page changes.
	//move to the back index if it exists
	void StealthMoveToBackButton()
	{
		if( menus_.Count == 0 )
		{
			return;
		}
		MenuContainer menu = menus_.Peek();
		int prevIndex = menu.SelectedIndex;
		int iter = prevIndex;
		// Visits each index once, starting at the current selection and wrapping; each active item
		// whose value is "back" takes the highlight, so with two such items the last one met wins,
		// and with none the selection stays put.
		do
		{
			if( menu.MenuItems[ iter ].MenuValue == "back" && !menu.MenuItems[ iter ].Inactive )
			{
				EventSystem.DispatchEvent( menu.MenuItems[ menu.SelectedIndex ].gameObject, MenuEvents.SelectableOnHoverStop, null );
				menu.SelectedIndex = iter;
				EventSystem.DispatchEvent( menu.MenuItems[ iter ].gameObject, MenuEvents.SelectableOnHoverStart, null );
				EventSystem.DispatchEvent( Game.GameSession, MenuEvents.BackgroundTransition, new EventData<string>( "HOVER_" +  menus_.Peek().GetSelected().Label ) );
			}
			iter++;
			if( iter >= menu.MenuItems.Count )
			{
				iter = 0;
			}
		}
		while( iter != prevIndex );
	}
	

	
}
