/*
 * Aligns SnapTarget with the inherited grid on each Update. It moves the target to the cell
 * nearest SnapSource, optionally with grid z set to 0, then copies the grid's rotation and scale;
 * each step has its own flag.
 */
using UnityEngine;

namespace WorldGrids
{
	public class DEMO_WorldGridSnap : UsesWorldGrid
	{
		public GameObject SnapSource;
		public GameObject SnapTarget;
		
		public bool FlattenGridZ = false;
		public bool SnapToGrid = true;
		public bool OrientToGrid = true;
		public bool ScaleToGrid = true;
		
		public bool UpdateInEditor = true;
		
		private void Update()
		{
			if (!Application.isPlaying && !UpdateInEditor)
				return;
			DoSnap();
		}
		
		public void DoSnap()
		{
			if (Grid == null)
				return;
			
			if (SnapToGrid)
				Grid.ObjPlaceOnGrid(SnapTarget, SnapSource, FlattenGridZ);
			if (OrientToGrid)
				Grid.ObjOrient(SnapTarget);
			if (ScaleToGrid)
				Grid.ObjScale(SnapTarget);
		}
	}
}
