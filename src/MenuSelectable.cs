/*
 * One menu entry. In Start it adds itself to the MenuContainer component on the object held in
 * MenuContainer, if that component exists. On interaction it sends SelectableInteraction carrying
 * its MenuValue to both the container object and itself.
 */
using UnityEngine;

public class MenuSelectable : MonoBehaviour 
{
	public string Label;
	public string MenuValue;
	public int SelectableIndex;
	public GameObject MenuContainer;
	public bool Inactive = false;

	public MenuSelectable( string label, string value )
	{
		Label = label;
		MenuValue = value;
	}

	// Use this for initialization
	void Start () 
	{
		if( MenuContainer )
		{
			MenuContainer container = MenuContainer.GetComponent< MenuContainer >();
			if( container != null )
			{
				container.AddItem( this );
			}
		}
	}

	public void InteractedWith()
	{
		EventSystem.DispatchEvent( MenuContainer, MenuEvents.SelectableInteraction, new EventData< string > ( MenuValue ) );
 		EventSystem.DispatchEvent( gameObject, MenuEvents.SelectableInteraction, new EventData< string > ( MenuValue ) );
	}
}
