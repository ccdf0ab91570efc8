using UnityEngine;

namespace WorldGrids
{
	/// <summary>
	/// This class serves as the data archive and specifies operations required to manipulate the dimensions
	/// and alignment of the world grid
	/// </summary>
	public class WorldGridHandle
	{
		[System.NonSerialized, UnityEngine.HideInInspector]
		public bool IsRegistered;
		
		public readonly WorldGridAnchor Anchor;
		
		/// <summary>
		/// tile center objects can be on + 0.5f on the call to GridToWorld
		/// </summary>
		[UnityEngine.HideInInspector]
		public readonly Vector3 GridCellOffset = new UnityEngine.Vector3(-0.5f, -0.5f, 0f);
		
		public WorldGridHandle(WorldGridAnchor anchor)
		{
			Anchor = anchor;
		}

		/// <summary>
		/// The grid anchor's unity object transform
		/// </summary>
		public Transform AnchorTransform
		{
			get { return Anchor.transform; }
		}
		
		/// <summary>
		/// The grid anchor's unity object world position
		/// </summary>
		public Vector3 AnchorPos
		{
			get { return Anchor.transform.position; }
		}
		
		/// <summary>
		/// The grid anchor's unity object worldOrientation as a quaternion
		/// </summary>
		public Quaternion AnchorRot
		{
			get { return Anchor.transform.rotation; }
		}
		
		/// <summary>
		/// The grid anchor's unity object lossy scale.  Use Width and Height for the grid's dimensions
		/// </summary>
		public Vector3 AnchorScale
		{
			get { return Anchor.transform.lossyScale; }
		}

		/// <summary>
		/// The grid's numbe4of cells wide
		/// </summary>
		public int Width
		{
			get { return Anchor.Width; }
			set { Anchor.Width = value; }
		}
		
		/// <summary>
		/// The grid's number of cells tall
		/// </summary>
		public int Height
		{
			get { return Anchor.Height; }
			set { Anchor.Height = value; }
		}

		/// <summary>
		/// The grid's width in world space position units
		/// </summary>
		public float WorldWidth
		{
			// Cell size comes from the anchor's lossy scale, so 10 cells at scale 2 give 20 world
			// units.
			get { return AnchorScale.x * Width; }
		}
		
		/// <summary>
		/// The grid's height in world space position units
		/// </summary>
		public float WorldHeight
		{
			get { return AnchorScale.y * Height; }
		}

		/// <summary>
		/// The ultimate offset of all positions
		/// </summary>
		public Vector3 GridAnchorOffset
		{
			get
			{
				Vector3 offset = GridCellOffset;
				// With a centred anchor a 4x4 grid adds (2, 2), so the anchor sits at the grid's
				// middle and coordinate (1.5, 1.5) maps onto it.
				if (Anchor.CenterAnchor)
					offset += new Vector3(Width / 2f, Height / 2f, 0f);
				return offset;
			}
		}

		/// <summary>
		/// Determines if a given grid coorindate is within range
		/// </summary>
		/// <param name="xCoord">
		/// A <see cref="System.Int32"/>
		/// </param>
		/// <param name="yCoord">
		/// A <see cref="System.Int32"/>
		/// </param>
		/// <returns>
		/// A <see cref="System.Boolean"/>
		/// </returns>
		public bool IsInRange(int xCoord, int yCoord)
		{
			// Width and Height are exclusive upper bounds: valid indices run from 0 to Width-1 and
			// from 0 to Height-1.
			if (xCoord < 0 || xCoord >= Width || yCoord < 0 || yCoord >= Height)
				return false;
			return true;
		}

		/// <summary>
		/// Determines if a given world coordinate is within range
		/// </summary>
		/// <param name="worldPos">
		/// A <see cref="Vector3"/>
		/// </param>
		/// <returns>
		/// A <see cref="System.Boolean"/>
		/// </returns>
		public bool IsInRange(Vector3 worldPos)
		{
			Vector3 gridPos = WorldToGrid(worldPos, false);
			// Rounding makes the test cell-based, so a point within half a cell of a valid index
			// counts as in range.
			return IsInRange(Mathf.RoundToInt(gridPos.x), Mathf.RoundToInt(gridPos.y));
		}
		
		/// <summary>
		/// Convert a world position to a grid position in grid units using this grid (snapping if necessary)
		/// </summary>
		/// <param name="worldPos">
		/// The world position to convert to grid space A <see cref="Vector3"/>
		/// </param>
		/// <param name="snapToCell">
		/// True if the grid position should be snapped to the nearest whole value
		/// A <see cref="System.Boolean"/>
		/// </param>
		/// <returns>
		/// The position of the worldPos in grid space A <see cref="Vector3"/>
		/// </returns>
		public Vector3 WorldToGrid(Vector3 worldPos, bool snapToCell = true)
		{
			// The anchor's position, rotation and scale are removed first; the offset is added in
			// grid units afterwards.
			Vector3 gridPos = AnchorTransform.InverseTransformPoint(worldPos);
			gridPos += GridAnchorOffset;
			if (snapToCell) // snapped to an inclusive whole number i.e. on-the-node
			{
				// Only x and y are rounded; z stays continuous, so snapping never moves a point
				// off the grid plane's depth.
				gridPos.x = Mathf.RoundToInt(gridPos.x);
				gridPos.y = Mathf.RoundToInt(gridPos.y);
			}
			return gridPos;
		}
		
		/// <summary>
		/// Convert a grid position to a world position in world coordinates
		/// </summary>
		/// <param name="gridPos">
		/// The grid position to convert to world space A <see cref="Vector3"/>
		/// </param>
		/// <returns>
		/// The position of the gridPos in world space A <see cref="Vector3"/>
		/// </returns>
		public Vector3 GridToWorld(Vector3 gridPos)
		{
			// This is the exact inverse of WorldToGrid when snapping is off; keep the two in step.
			gridPos -= GridAnchorOffset;
			return AnchorTransform.TransformPoint(gridPos);
		}
		
		/// <summary>
		/// Convert a world position to a grid position snapped to a whole value and then convert back to
		///  a world positiun.  This is a convenice function so you don't have to use the pair of
		///  WorldToGrid and GridToWorld
		/// </summary>
		/// <param name="worldPos">
		/// A <see cref="Vector3"/>
		/// </param>
		/// <param name="flattenZ">
		/// A <see cref="System.Boolean"/>
		/// </param>
		/// <returns>
		/// A <see cref="Vector3"/>
		/// </returns>
		public Vector3 GridSnap(Vector3 worldPos, bool flattenZ = false)
		{
			Vector3 gridPos = WorldToGrid(worldPos);
			if (flattenZ)
				gridPos.z = 0f;
			return GridToWorld(gridPos);
		}
		
		/// <summary>
		/// Move an object such that it is on a grid cell (doesn't modify orientation or scale)
		/// </summary>
		public void ObjPlace(GameObject obj, Vector3 gridPos, bool halfOffset = false)
		{
			if (halfOffset)
			{
				// Moves the point from a cell centre to its lower-left corner.
				gridPos.x -= 0.5f;
				gridPos.y -= 0.5f;
			}
			obj.transform.position = GridToWorld(gridPos);
		}
		
		/// <summary>
		/// Move an object such that it is on a grid cell (doesn't modify orientation or scale)
		///  Source gameobject is converted to a grid space first
		///  
		/// Source gameobject is not touched
		/// </summary>
		public void ObjPlaceOnGrid(GameObject target, GameObject source, bool flattenZ = false)
		{
			Vector3 gridPos = WorldToGrid(source.transform.position);
			if (flattenZ)
				gridPos.z = 0f; // flatten after converting to grid space
			ObjPlace(target, gridPos);
		}
		/// <summary>
		/// Move an object such that it is on a grid cell (doesn't modify orientation or scale)
		///  Object's position is converted to a grid space first
		/// </summary>
		public void ObjPlaceOnGrid(GameObject target, bool flattenZ = false)
		{
			ObjPlaceOnGrid(target, target, flattenZ);
		}
		
		/// <summary>
		/// Rotate the object to the grid's orientation
		/// </summary>
		public void ObjOrient(GameObject obj)
		{
			obj.transform.rotation = AnchorRot;
		}
		
		/// <summary>
		/// Set the local scale such that the world scale of the gridAnchorObject is reflected on obj
		/// </summary>
		public void ObjScale(GameObject obj)
		{
			ObjScale(obj, new Vector3(1f, 1f, 1f));
		}

		// Set the object scale so that it takes up a given grid unit scale
		public void ObjScale(GameObject obj, Vector3 gridScale)
		{
			// Misc. operations to prevent divide-by-zeros
			Vector3 valueGuard = new Vector3(1f, 1f, 1f);
			if (obj.transform.parent != null)
			{
				// A parent scale near zero is clamped to 0.0001 so the division below stays
				// finite. A negative (mirrored) parent scale keeps its sign, so the child mirrors
				// back.
				valueGuard.x = Mathf.Abs(obj.transform.parent.lossyScale.x) < 0.0001f ? 0.0001f : obj.transform.parent.lossyScale.x;
				valueGuard.y = Mathf.Abs(obj.transform.parent.lossyScale.y) < 0.0001f ? 0.0001f : obj.transform.parent.lossyScale.y;
				valueGuard.z = Mathf.Abs(obj.transform.parent.lossyScale.z) < 0.0001f ? 0.0001f : obj.transform.parent.lossyScale.z;
			}
			
			// Dividing the anchor's world scale by the parent's world scale gives a local scale
			// that reaches the anchor's world scale after parenting.
			Vector3 localScaleConversion = new Vector3(AnchorScale.x / valueGuard.x, AnchorScale.y / valueGuard.y, AnchorScale.z / valueGuard.z);
			
			obj.transform.localScale = new Vector3(
				localScaleConversion.x * gridScale.x,
				localScaleConversion.y * gridScale.y,
				localScaleConversion.z * gridScale.z
			);
		}
		
		/// <summary>
		/// Given a gameobject and a coordinate in grid space, make that object align with the grid
		///  i.e. orient, scale, and position operations rolled into one for convenience
		/// </summary>
		/// <param name="obj">
		/// the object to snap related to grid coordinates A <see cref="GameObject"/>
		/// </param>
		/// <param name="gridPos">
		/// the position to snap it to in grid coorinates A <see cref="Vector3"/>
		/// </param>
		public void ObjSnap(GameObject obj, Vector3 gridPos)
		{
			ObjOrient(obj);
			ObjPlace(obj, gridPos);
			ObjScale(obj);
		}
		
		/// <summary>
		/// Given a gameobject and a coordinate in grid space, make that object align with the grid
		///  i.e. orient, scale, and position operations rolled into one for convenience
		/// </summary>
		public void ObjSnap(GameObject obj, Vector3 gridPos, Vector2 gridDimension)
		{
			// The dimension covers x and y; z keeps the grid's one-unit depth.
			ObjOrient(obj);
			ObjPlace(obj, gridPos);
			ObjScale(obj, new Vector3(gridDimension.x, gridDimension.y, 1f));
		}
		
		/// <summary>
		/// Given an object and two grid coords, auto rotate/scale/position the object to make it take that
		///  up. This forms a rect bounded by all edges
		///  
		/// This method is inclusive: ObjSnap(obj, 0, 0, 1, 1) will take up 2x2 tiles
		/// 
		/// NOTE: The coord positions given can be swapped without consequence
		/// </summary>
		public void ObjSnap(GameObject obj, int left, int top, int right, int bottom)
		{
			// After these swaps left <= right and bottom <= top, so the dimension below is never
			// negative.
			if (left > right)
			{
				int swap = left;
				left = right;
				right = swap;
			}
			
			if (bottom > top)
			{
				int swap = bottom;
				bottom = top;
				top = swap;
			}
			
			// Bounds are inclusive, this means the edges overlap controls and are shared across grids if
			//  grids are adjacent to eachother
			Vector3 leftUp = new Vector3(left - 0.5f, bottom - 0.5f, 0f);
			Vector3 rightDown = new Vector3(right + 0.5f, top + 0.5f, 0f);
			
			Vector3 midpoint = (rightDown + leftUp) / 2f;
			Vector2 dimension = rightDown - leftUp;
			ObjSnap(obj, midpoint, dimension);
		}
	}
}
