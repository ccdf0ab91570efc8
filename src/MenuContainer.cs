/*
 * Holds one menu's selectable items in a list kept in descending SelectableIndex order and moves a
 * wrapping highlight over them, skipping items marked Inactive. Awake registers the menu by
 * MenuName so a MenuStackSystem can find it through MenuRegistry, while items add themselves
 * through AddItem from their own Start. Each highlight move tells the old item to stop hovering
 * and the new one to start, asks the game session for a background change and announces
 * SelectionChanged on this object.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuContainer : MonoBehaviour
{
	public string MenuName;
	/// <summary>
	/// A position in MenuItems, not a SelectableIndex value; GetSelected reads it without a range
	/// check.
	/// </summary>
	public int SelectedIndex = 0;
	public bool NavigateHorizontal;
	public List< MenuSelectable > MenuItems = new List< MenuSelectable >();

	public MenuContainer( string name )
	{
		MenuName = name;
	}

	//Responsibilities
	//Register itself in global registry
	//Process interactions
	//control the state of items in the list (toggling capabilities)
	void Awake()
	{
		MenuRegistry.Register( MenuName, this );
	}

	//store in order
	public void AddItem( MenuSelectable s )
	{
		//insert in order
		int insertPos = 0;
		// Skips past every item with a larger SelectableIndex, so the list stays descending:
		// adding 2 to [5,3,1] stops at position 2 and gives [5,3,2,1], and a new item with an
		// equal index goes in front of the existing one.
		for( int i = 0; i < MenuItems.Count; ++i )
		{
			if( s.SelectableIndex < MenuItems[ i ].SelectableIndex )
			{
				insertPos++;
			}
			else { break;}
		}

		MenuItems.Insert( insertPos, s );
	}

	public MenuSelectable GetSelected()
	{
		return MenuItems[ SelectedIndex ];
	}

	public void OnPush()
	{
		EventSystem.DispatchEvent( gameObject, MenuEvents.PushMenu, new EventData<MenuContainer>( this ) );
	}

	public void OnPop()
	{
		EventSystem.DispatchEvent( gameObject, MenuEvents.PopMenu, new EventData<MenuContainer>( this ) );
	}

	public void Next()
	{
		int oldSelectedIndex = SelectedIndex;
		do
		{
			// Moving up the list goes toward lower SelectableIndex values, wrapping from the last
			// position back to 0.
			SelectedIndex ++;
			if( SelectedIndex > ( MenuItems.Count - 1 ) )
			{
				SelectedIndex = 0;
			}
		}
		while( MenuItems[ SelectedIndex ].Inactive );
		

		EventSystem.DispatchEvent( MenuItems[ oldSelectedIndex ].gameObject, MenuEvents.SelectableOnHoverStop, null );
		EventSystem.DispatchEvent( MenuItems[ SelectedIndex ].gameObject, MenuEvents.SelectableOnHoverStart, null );
		EventSystem.DispatchEvent( Game.GameSession, MenuEvents.BackgroundTransition, new EventData<string>( "HOVER_" + GetSelected().Label ) );
		EventSystem.DispatchEvent( gameObject, MenuEvents.SelectionChanged, new EventData<MenuSelectable>( GetSelected() ) );
	}

	public void Prev()
	{
		int oldSelectedIndex = SelectedIndex;
		do
		{
			SelectedIndex --;
			if( SelectedIndex < 0 )
			{
				SelectedIndex = MenuItems.Count - 1;
			}
		}
		while( MenuItems[ SelectedIndex ].Inactive );
		
		EventSystem.DispatchEvent( MenuItems[ oldSelectedIndex ].gameObject, MenuEvents.SelectableOnHoverStop, null );
		EventSystem.DispatchEvent( MenuItems[ SelectedIndex ].gameObject, MenuEvents.SelectableOnHoverStart, null );
		EventSystem.DispatchEvent( Game.GameSession, MenuEvents.BackgroundTransition, new EventData<string>( "HOVER_" +  GetSelected().Label ) );
		EventSystem.DispatchEvent( gameObject, MenuEvents.SelectionChanged, new EventData<MenuSelectable>( GetSelected() ) );
	}

	public void ResetSelection()
	{
		EventSystem.DispatchEvent( MenuItems[ SelectedIndex ].gameObject, MenuEvents.SelectableOnHoverStop, null );
		// The last position holds the lowest SelectableIndex, so every push starts with that item
		// highlighted.
		SelectedIndex = MenuItems.Count - 1;
		EventSystem.DispatchEvent( MenuItems[ SelectedIndex ].gameObject, MenuEvents.SelectableOnHoverStart, null );
		EventSystem.DispatchEvent( Game.GameSession, MenuEvents.BackgroundTransition, new EventData<string>( "HOVER_" +  GetSelected().Label ) );
	}

}
