/*
 * Every grid call is passed on to Region, so this component adds no rules of its own; RegionData
 * decides bounds, turning and placement.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A component holding a grid of cell values (a RegionData); the base of BoardRep and PieceRep.
/// </summary>
public class GridData : MonoBehaviour
{
    /// <summary>
    /// Not serialized, so the grid is built at run time; it stays 0 by 0 until SetParams, which
    /// PieceRep.Reset calls.
    /// </summary>
    [System.NonSerialized]
    public RegionData Region = new RegionData(0, 0);

    public int width { get { return Region.width; } }
    public int height { get { return Region.height; } }

    public void SetParams(int width, int height)
    {
        // Swaps in a new all-zero grid; a RegionData read from Region before this call keeps the
        // old cells.
        Region = new RegionData(width, height);
    }

    /// <summary>
    /// Get gives null off the grid, while GetRaw indexes the array directly and throws there.
    /// </summary>
    public int? Get(int x, int y) { return Region.Get(x, y); }
    public int GetRaw(int i, int j) { return Region.GetRaw(i, j); }
    public void Set(int x, int y, int value) { Region.Set(x, y, value); }
    public void SetRow(int y, int value) { Region.SetRow(y, value); }
    public void SetColumn(int x, int value) { Region.SetColumn(x, value); }
    public void Rotate(int times, RotDir dir) { Region.Rotate(times, dir); }
    public RegionData Copy() { return Region.Copy(); }
    public List<int[]> Find(List<int> values) { return Region.Find(values); }
    public SAI_Line[] GetAllRows() { return Region.GetAllRows(); }
    public SAI_Line[] GetAllCols() { return Region.GetAllCols(); }
    public void Print(bool topRowFirst) { Region.Print(topRowFirst); }

    /// <summary>
    /// The piece may be a GridData or a RegionData; its middle cell lands on (x, y).
    /// </summary>
    public bool CheckPlace<T>(T piece, int x, int y, bool isAttack = false) where T : class
    {
        return Region.CheckPlace(piece, x, y, isAttack);
    }

    public List<Integer2> CollisionCheck<T>(T piece, int x, int y, params int[] states) where T : class
    {
        return Region.CollisionCheck(piece, x, y, states);
    }
}
