/*
 * Stretches SnapTarget over an inclusive rectangle of grid cells given by four integer edges. Each
 * setter snaps at once, and Update repeats the snap. A setter whose value passes the opposite edge
 * moves that edge to the same value, e.g. Left 3 while Right is 1 makes Right 3.
 */
using UnityEngine;

namespace WorldGrids
{
	public class DEMO_WorldGridSnapRect : UsesWorldGrid
	{
		public GameObject SnapTarget;
		
		[UnityEngine.SerializeField]
		private int left_ = 0;
		[ExposeProperty]
		public int Left
		{
			get { return left_; }
			set
			{
				if (value > right_)
					right_ = value;
				left_ = value;
				DoSnap();
			}
		}
		
		[UnityEngine.SerializeField]
		private int right_ = 1;
		[ExposeProperty]
		public int Right
		{
			get { return right_; }
			set
			{
				if (value < left_)
					left_ = value;
				right_ = value;
				DoSnap();
			}
		}
		
		[UnityEngine.SerializeField]
		private int bottom_ = 1;
		[ExposeProperty]
		public int Bottom
		{
			get { return bottom_; }
			set
			{
				if (value > top_)
					top_ = value;
				bottom_ = value;
				DoSnap();
			}
		}

		[UnityEngine.SerializeField]
		private int top_ = 0;
		[ExposeProperty]
		public int Top
		{
			get { return top_; }
			set
			{
				if (value < bottom_)
					bottom_ = value;
				top_ = value;
				DoSnap();
			}
		}
		
		public bool UpdateInEditor = true;
		
		private void Update()
		{
			if (!Application.isPlaying && !UpdateInEditor)
				return;
			DoSnap();
		}
		
		public void DoSnap()
		{
			if (Grid == null || SnapTarget == null)
				return;
			
			// Edges are inclusive: Left 0, Right 1, Bottom 0, Top 0 gives a box from (-0.5, -0.5)
			// to (1.5, 0.5), centred at (0.5, 0) and 2 by 1 cells.
			Grid.ObjSnap(SnapTarget, Left, Top, Right, Bottom);
		}
	}
}
