using System.Collections.Generic;

//middle man for just registering and finding menus
public static class StackMenuGlobalRegistry
{
	/// <summary>
	/// Shared static values; statics keep their values across scene loads.
	/// </summary>
	public static bool IsFirstTime = false;
	public static float FirstTimeDelay = 0.8f;
	public static string gameScene_ = "Game_New";
	private static Dictionary< string, MenuStackSystem > registry_ = new Dictionary< string, MenuStackSystem >();

	public static void Register( string id, MenuStackSystem container )
	{
		registry_[ id ] = container;
	}

	public static MenuStackSystem GetMenuStack( string identifier )
	{
		if( registry_.ContainsKey( identifier ) )
		{
			return registry_[ identifier ];
		}

		return null;
	}
}
