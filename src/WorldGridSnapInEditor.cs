using UnityEngine;

/// <summary>
/// Snaps and orients an object onto its world grid while editing.
/// </summary>
public class WorldGridSnapInEditor : WorldGrids.UsesWorldGrid {

    public bool FlattenGridZ;
    [ReadOnly]
    public Vector3 SnappedPosition;
    public bool SnapToGrid = true;
    public bool OrientToGrid = true;

	// Update is called once per frame
	void Update () {
        if (!Application.isPlaying)
        {
            DoSnap();
        }
	}

    public void DoSnap()
    {
        if (Grid == null) return;

        if (SnapToGrid)
        {
            Grid.ObjPlaceOnGrid(gameObject, FlattenGridZ);
            // The grid position is read back after placing so SnappedPosition shows the snapped
            // cell; Z is zeroed when the grid is flattened.
            Vector3 gridPos = Grid.WorldToGrid(gameObject.transform.position, true);
            if (FlattenGridZ)
            {
                gridPos.z = 0;
            }
            SnappedPosition = gridPos;
        }

        if (OrientToGrid)
        {
            Grid.ObjOrient(gameObject);
            Grid.ObjScale(gameObject);
        }
    }
}
