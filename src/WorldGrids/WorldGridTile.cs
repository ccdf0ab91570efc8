using UnityEngine;

namespace WorldGrids
{
	/// <summary>
	/// A tile standing on one cell of a world grid: GridCoord is the cell, Grid and
	/// GridAnchorObject (from UsesWorldGrid) the grid it belongs to.
	/// </summary>
	public class WorldGridTile : UsesWorldGrid
	{
		public Vector2 GridCoord;
	}
}
