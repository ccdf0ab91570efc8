using UnityEngine;

namespace WorldGrids
{
	/// <summary>
	/// A grid tile that trails toward its cell: each frame it closes the given share (per second)
	/// of the distance in position, scale and angle, as LazySnapToParentGrid does.
	/// </summary>
	public class WorldGridTileLazy : WorldGridTile
	{
		[System.Serializable]
		public class LazyPercentages
		{
			public float Snap;
			public float Scale;
			public float Angle;

			public LazyPercentages() { }

			public LazyPercentages(float snap, float scale, float angle)
			{
				Snap = snap;
				Scale = scale;
				Angle = angle;
			}
		}

		public LazyPercentages Percentages = new LazyPercentages();

		void Update()
		{
			LazySnapToParentGrid.PartialSnap(gameObject, Grid, GridCoord, Percentages.Snap, Percentages.Scale, Percentages.Angle);
		}

		/// <summary>
		/// Puts the tile on its cell at once.
		/// </summary>
		public void DoSnap()
		{
			if (Grid == null) return;

			Grid.ObjSnap(gameObject, GridCoord);
		}
	}
}
