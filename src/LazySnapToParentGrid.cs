/*
 * At Start, finds which world grid this object belongs to by climbing its parents for a
 * WorldGridAnchor. Each frame it then eases its position, scale and rotation toward the cell
 * PositionInGrid on that grid. If a parent chain ends at an object with UnparentAtRuntime, the
 * search continues from that object's previousParent, so anchors are still found after objects are
 * detached. The static PartialSnap does the easing and is shared with the grid tile type.
 */
using UnityEngine;

/// <summary>
/// Lazily snaps to a position on the nearest parent world grid.
/// </summary>
public class LazySnapToParentGrid : MonoBehaviour {

    public Vector2 PositionInGrid;
    [ReadOnly]
    public string GridName;
    public WorldGrids.WorldGridHandle Grid;
    public float SnapPercentage;
    public float ScalePercentage;
    public float RotationPercentage;
    public bool UpdateInEditor;

	// Use this for initialization
	void Start () {
        if (transform.parent == null)
        {
            // With no parent, this object must itself carry UnparentAtRuntime, and its previous
            // parent must be the anchor; no climbing is done in this case.
            GridName = GetComponent<UnparentAtRuntime>().previousParent.GetComponent<WorldGrids.WorldGridAnchor>().Name;
        }
        else
        {
            // Walk up the hierarchy, following previous parents of unparented objects
            Transform current = transform.parent;
            while (current != null)
            {
                WorldGrids.WorldGridAnchor anchor = current.GetComponent<WorldGrids.WorldGridAnchor>();
                if (anchor != null)
                {
                    GridName = anchor.Name;
                    break;
                }

                // When the chain runs out at a detached object, the climb jumps to that object's
                // recorded previous parent and keeps searching from there.
                if (current.parent != null)
                {
                    current = current.parent;
                }
                else
                {
                    UnparentAtRuntime unparent = current.GetComponent<UnparentAtRuntime>();
                    if (unparent)
                    {
                        if (unparent.previousParent != null)
                        {
                            current = unparent.previousParent.transform;
                        }
                        else
                        {
                            throw new System.Exception("No parent grids could be found!");
                        }
                    }
                    else
                    {
                        throw new System.Exception("No parent grids could be found!");
                    }
                }
            }
        }

        Grid = WorldGrids.WorldGrid.GetHandle(GridName);
	}
	
	// Update is called once per frame
	void Update () {
        // In edit mode, updates run only when UpdateInEditor is set. The immediate parent must
        // then hold the anchor, because the climbing search is not used.
        if (!Application.isPlaying && !UpdateInEditor)
        {
            return;
        }

        if (!Application.isPlaying)
        {
            GridName = transform.parent.GetComponent<WorldGrids.WorldGridAnchor>().Name;
            Grid = WorldGrids.WorldGrid.GetHandle(GridName);
        }

        PartialSnap(gameObject, Grid, PositionInGrid, SnapPercentage, ScalePercentage, RotationPercentage);
	}

    // Shared with WorldGrids.WorldGridTileLazy.
    internal static void PartialSnap(GameObject gameObject, WorldGrids.WorldGridHandle Grid, Vector2 PositionInGrid, float SnapPercentage, float ScalePercentage, float RotationPercentage)
    {
        // Targets come from the grid: the cell's world position and the anchor's scale and
        // rotation.
        Vector3 targetPos = Grid.GridToWorld(PositionInGrid);
        Vector3 targetScale = Grid.AnchorScale;
        Quaternion targetRot = Grid.AnchorRot;

        float snapT = SnapPercentage * Time.deltaTime;
        gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, targetPos, snapT);

        float scaleT = ScalePercentage * Time.deltaTime;
        gameObject.transform.localScale = Vector3.Lerp(gameObject.transform.localScale, targetScale, scaleT);

        float rotT = RotationPercentage * Time.deltaTime;
        gameObject.transform.rotation = Quaternion.Lerp(gameObject.transform.rotation, targetRot, rotT);
    }

    public void DoSnap()
    {
        // Places the object at once instead of easing it, and does nothing while Grid is null.
        if (Grid == null) return;

        Grid.ObjSnap(gameObject, PositionInGrid);
    }
}
