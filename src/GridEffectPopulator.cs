/*
 * At Start, spawns one BlockPrefab for each cell of a named world grid. Each tile gets lazy-follow
 * rates rolled at random from the three Range fields, and these rates can be divided by the cell's
 * distance from the grid's anchor offset, so distant cells follow more slowly. The grid name is
 * taken first from a sibling anchor, then from the optional grid object, and otherwise from the
 * GridName field. Each tile is snapped into place at once and then tracked in spawnedBlocks.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fills a world grid with lazily following blocks.
/// </summary>
public class GridEffectPopulator : MonoBehaviour {

    public GameObject BlockPrefab;
    public string GridName;
    public GameObject OptionalGridObject;
    public bool OverrideWithHeiarchy;
    public Color DefaultColor;

    public Range PositionLag;
    public Range ScaleLag;
    public Range RotationLag;

    private List<WorldGrids.WorldGridTileLazy> spawnedBlocks;

    public bool FactorInCenterDist = true;

    void Awake()
    {
        spawnedBlocks = new List<WorldGrids.WorldGridTileLazy>();
    }

	// Use this for initialization
	void Start () {
        WorldGrids.WorldGridAnchor anchor;
        if (OverrideWithHeiarchy)
        {
            // Only the parent's first child is checked, so the anchor must be the first sibling.
            anchor = transform.parent.GetChild(0).GetComponent<WorldGrids.WorldGridAnchor>();
            if (anchor != null)
            {
                GridName = anchor.Name;
            }
            else
            {
                throw new System.Exception("No World Grid Anchor component on same heiarchy level as Effect Populator!");
            }
        }
        else if (OptionalGridObject != null)
        {
            GridName = OptionalGridObject.GetComponent<WorldGrids.WorldGridAnchor>().Name;
        }

        WorldGrids.WorldGridHandle handle = WorldGrids.WorldGrid.GetHandle(GridName);
        Vector2 anchorOffset = handle.GridAnchorOffset;

        for (int x = 0; x < handle.Width; x++)
        {
            for (int y = 0; y < handle.Height; y++)
            {
                // Example: anchor offset (2,2) and cell (5,6) are 5 apart, and 5 × 0.9 gives 4.5,
                // so the rates are scaled by about 0.22. The anchor cell itself gives 0, which is
                // replaced by 0.1 to avoid dividing by zero; this makes that cell's rates ten
                // times the rolled values.
                float centerDist = Vector2.Distance(anchorOffset, new Vector2(x, y)) * 0.9f;
                if (centerDist == 0)
                {
                    centerDist = 0.1f;
                }

                // Passing true keeps the prefab's world pose while it is parented under this
                // object.
                GameObject block = Instantiate(BlockPrefab, gameObject.transform, true);
                WorldGrids.WorldGridTileLazy tile = block.GetComponent<WorldGrids.WorldGridTileLazy>();
                tile.GridName = GridName;
                tile.GridCoord.Set(x, y);
                tile.Percentages.Snap = Random.Range(PositionLag.Min, PositionLag.Max);
                tile.Percentages.Scale = Random.Range(ScaleLag.Min, ScaleLag.Max);
                tile.Percentages.Angle = Random.Range(RotationLag.Min, RotationLag.Max);

                if (FactorInCenterDist)
                {
                    tile.Percentages.Snap *= 1 / centerDist;
                    tile.Percentages.Scale *= 1 / centerDist;
                    tile.Percentages.Angle *= 1 / centerDist;
                }

                tile.DoSnap();
                // The prefab must have a SpriteRenderer on its first child.
                block.transform.GetChild(0).GetComponent<SpriteRenderer>().color = DefaultColor;
                spawnedBlocks.Add(tile);
            }
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// A symmetric interval: center 1 with variance 0.25 gives Min 0.75 and Max 1.25.
    /// </summary>
    [System.Serializable]
    public class Range
    {
        public float center;
        public float variance;

        public float Min
        {
            get { return center - variance; }
        }

        public float Max
        {
            get { return center + variance; }
        }
    }
}
