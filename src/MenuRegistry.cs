/*
 * Maps menu names to their MenuContainer; registering a name again replaces the earlier container,
 * and looking up an unknown name returns null.
 */
using System.Collections.Generic;

//middle man for just registering and finding menus
public static class MenuRegistry
{
	private static Dictionary< string, MenuContainer > registry_ = new Dictionary< string, MenuContainer >();

	public static void Register( string id, MenuContainer container )
	{
		registry_[ id ] = container;
	}

	public static MenuContainer GetContainer( string identifier )
	{
		if( registry_.ContainsKey( identifier ) )
		{
			return registry_[ identifier ];
		}

		return null;
	}
}
