using UnityEngine;

namespace WorldGrids
{
	public class UsesWorldGrid : MonoBehaviour
	{
		[UnityEngine.SerializeField]
		private string gridName_;
		[UnityEngine.SerializeField]
		private UnityEngine.GameObject gridAnchorObject_;
		
		private WorldGridHandle gridCached;
		/// <summary>
		/// The WorldGridHandle that specifies the actual grid's operating characteristics
		/// </summary>
		[HideInInspector]
		public WorldGridHandle Grid
		{
			get
			{
				// Outside play mode the handle is looked up on every access, so renaming or
				// re-anchoring a grid in the editor takes effect at once; in play mode the first
				// non-null lookup is kept until GridName or GridAnchorObject changes the name.
				if (gridCached == null || !UnityEngine.Application.isPlaying)
					gridCached = WorldGrid.GetHandle(GridName);
				return gridCached;
			}
		}
		
		/// <summary>
		/// Set/Get the name of the the grid that we are using.
		/// </summary>
		[ExposeProperty]
		public string GridName
		{
			get { return gridName_; }
			set
			{
				gridName_ = value;
				gridCached = null;
				// Writing the name first lets Grid resolve against the new name before the anchor
				// object is pulled from it.
				if (Grid == null)
					return; // may not actually be instantiated

				gridAnchorObject_ = Grid.Anchor.gameObject;
				
				UserTouchedGridValues();
			}
		}

		/// <summary>
		/// Set/Get the anchor object that specifies the position/scale/orient of the grid.
		/// </summary>
		[ExposeProperty]
		public GameObject GridAnchorObject
		{
			get { return gridAnchorObject_; }
			set
			{
				gridAnchorObject_ = value;
				
				if (gridAnchorObject_ == null)
					return;
				WorldGridAnchor anchor = gridAnchorObject_.GetComponent<WorldGridAnchor>();
				if (anchor == null)
					return;
				
				// Keeps the name and anchor object in step, so that Grid, which looks up by name,
				// finds this anchor.
				gridName_ = anchor.Name;
				gridCached = null;
				UserTouchedGridValues();
			}
		}

		/// <summary>
		/// Empty virtual function.  Used to overridden by subclins for usability.
		/// </summary>
		public virtual void UserTouchedGridValues()
		{
			// Empty
		}
		
		/// <summary>
		/// auto-set Grid to the nearest parent grid anchor.  Never change this after first intialization.
		/// </summary>
		public virtual void Reset()
		{
			// Try to find the parent anchor object via traversal
			WorldGridAnchor parentAnchor = null;
			// Walks from this object up to the root; the first anchor found, including one on this
			// object itself, wins.
			for (UnityEngine.Transform current = transform; current != null; current = current.parent)
			{
				parentAnchor = current.gameObject.GetComponent<WorldGridAnchor>();
				if (parentAnchor != null)
					break;
			}

			if (parentAnchor == null)
				return;

			// Goes through the property setter so the name is copied and UserTouchedGridValues
			// runs.
			GridAnchorObject = parentAnchor.gameObject;
		}
	}
}
