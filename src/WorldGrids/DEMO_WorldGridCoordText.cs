/*
 * Shows, every frame, where PositionSource sits in the inherited grid: its raw grid coordinates to
 * two decimals, and below them the snapped cell to one decimal.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WorldGrids
{
	[RequireComponent(typeof(TextMesh))]
	public class DEMO_WorldGridCoordText : UsesWorldGrid
	{
		public Transform PositionSource;
		
		public string Text
		{
			get { return GetComponent<TextMesh>().text; }
			set { GetComponent<TextMesh>().text = value; }
		}
		
		private void Update()
		{
			// Skips frames while no grid with this name is found.
			if (Grid == null)
				return;
			
			DoDisplay();
		}
		
		private void DoDisplay()
		{
			Vector3 gridCoord = Grid.WorldToGrid(PositionSource.position, false);
			Vector3 gridCoordSnapped = Grid.WorldToGrid(PositionSource.position, true);
			
			Text = string.Format("({0:0.00}, {1:0.00})\n({2:0.0}, {3:0.0})", gridCoord.x, gridCoord.y, gridCoordSnapped.x, gridCoordSnapped.y);
		}
	}
}
