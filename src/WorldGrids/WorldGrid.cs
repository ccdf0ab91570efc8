using UnityEngine;

namespace WorldGrids
{
	// The WorldGrid is the `API` class that serves as an interface for any other objects that need to use the
	//  the grid composed of WorldGridAnchor and WorldGridHandle
	public static class WorldGrid
	{
		/// <summary>
		/// Returns whatever the anchor registry holds for the name, which may be null if no anchor
		/// is registered under it.
		/// </summary>
		public static WorldGridHandle GetHandle(string name)
		{
			return WorldGridAnchor.GetGridHandle(name);
		}
	}
}
