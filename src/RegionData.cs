using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// A grid of cell values and the board rules on it. Cells: -2 dead, -1 marked open, 0 open,
/// 1 filled, 2 marked filled. A piece put at (x, y) lands its shape cell (i, j) on
/// (x + i - (width-1)/2, y + j - (height-1)/2): (x, y) is the cell under the cursor, where the
/// spawners draw that shape cell (the middle one, or left of the middle for even sizes). BoardRep
/// and PieceRep keep one of these; the AI works on copies.
/// </summary>
public class RegionData
{
    public int width;
    public int height;

    int[,] cells;
    int offX;
    int offY;

    public RegionData(int width, int height)
    {
        this.width = width;
        this.height = height;
        cells = new int[width, height];
    }

    /// <summary>
    /// The cell value, or null off the grid.
    /// </summary>
    public int? Get(int x, int y)
    {
        if (!InBounds(x, y))
            return null;
        return cells[x, y];
    }

    public int GetRaw(int i, int j)
    {
        return cells[i, j];
    }

    public void Set(int x, int y, int value)
    {
        cells[x, y] = value;
    }

    public void SetRow(int y, int value)
    {
        for (int x = 0; x < width; x++)
            cells[x, y] = value;
    }

    public void SetColumn(int x, int value)
    {
        for (int y = 0; y < height; y++)
            cells[x, y] = value;
    }

    bool InBounds(int x, int y)
    {
        return x >= 0 && y >= 0 && x < width && y < height;
    }

    // Where a region cut from a board sits on that board.
    public void SetOffset(int x, int y)
    {
        offX = x;
        offY = y;
    }

    public int GetOffX() { return offX; }
    public int GetOffY() { return offY; }

    public RegionData Copy()
    {
        RegionData copy = new RegionData(width, height);
        copy.cells = (int[,])cells.Clone();
        copy.SetOffset(offX, offY);
        return copy;
    }

    /// <summary>
    /// Quarter turns. Clockwise takes cell (i, j) to (height-1-j, i), the way the piece visuals
    /// turn for a +90 degree step.
    /// </summary>
    public void Rotate(int times, RotDir dir)
    {
        for (int t = 0; t < ((times % 4) + 4) % 4; t++)
        {
            int[,] turned = new int[height, width];
            for (int i = 0; i < width; i++)
                for (int j = 0; j < height; j++)
                {
                    if (dir == RotDir.Clockwise)
                        turned[height - 1 - j, i] = cells[i, j];
                    else
                        turned[j, width - 1 - i] = cells[i, j];
                }
            cells = turned;
            int w = width;
            width = height;
            height = w;
        }
    }

    // Number of filled cells.
    public int Filled()
    {
        int count = 0;
        foreach (int v in cells)
            if (v > 0)
                count++;
        return count;
    }

    // Number of rows and columns that are full now.
    public int ClearedLines()
    {
        return FullRows().Count + FullCols().Count;
    }

    /// <summary>
    /// Rows with no open cell and at least one filled one. Dead cells neither block nor make a
    /// line: they stay when it clears.
    /// </summary>
    public List<int> FullRows()
    {
        List<int> rows = new List<int>();
        for (int y = 0; y < height; y++)
            if (IsFull(GetRow(y)))
                rows.Add(y);
        return rows;
    }

    public List<int> FullCols()
    {
        List<int> cols = new List<int>();
        for (int x = 0; x < width; x++)
            if (IsFull(GetCol(x)))
                cols.Add(x);
        return cols;
    }

    static bool IsFull(int[] line)
    {
        bool filled = false;
        foreach (int v in line)
        {
            if (v == 0 || v == -1)
                return false;
            filled |= v > 0;
        }
        return filled;
    }

    int[] GetRow(int y)
    {
        int[] line = new int[width];
        for (int x = 0; x < width; x++)
            line[x] = cells[x, y];
        return line;
    }

    int[] GetCol(int x)
    {
        int[] line = new int[height];
        for (int y = 0; y < height; y++)
            line[y] = cells[x, y];
        return line;
    }

    public SAI_Line[] GetAllRows()
    {
        SAI_Line[] lines = new SAI_Line[height];
        for (int y = 0; y < height; y++)
            lines[y] = new SAI_Line(GetRow(y));
        return lines;
    }

    public SAI_Line[] GetAllCols()
    {
        SAI_Line[] lines = new SAI_Line[width];
        for (int x = 0; x < width; x++)
            lines[x] = new SAI_Line(GetCol(x));
        return lines;
    }

    /// <summary>
    /// Every cell holding one of the values, as {x, y}.
    /// </summary>
    public List<int[]> Find(List<int> values)
    {
        List<int[]> found = new List<int[]>();
        for (int x = 0; x < width; x++)
            for (int y = 0; y < height; y++)
                if (values.Contains(cells[x, y]))
                    found.Add(new int[] { x, y });
        return found;
    }

    /// <summary>
    /// True when every filled cell of the piece lands on the grid and, unless it is an attack,
    /// on an open cell (0 or -1). Cells outside the current tray are dead, so they refuse pieces.
    /// </summary>
    public bool CheckPlace<T>(T piece, int x, int y, bool isAttack = false) where T : class
    {
        RegionData shape = Of(piece);
        for (int i = 0; i < shape.width; i++)
            for (int j = 0; j < shape.height; j++)
            {
                if (shape.cells[i, j] == 0)
                    continue;
                int bx = x + i - (shape.width - 1) / 2;
                int by = y + j - (shape.height - 1) / 2;
                if (!InBounds(bx, by))
                    return false;
                if (!isAttack && cells[bx, by] != 0 && cells[bx, by] != -1)
                    return false;
            }
        return true;
    }

    /// <summary>
    /// A placement fills open cells (0 to 1, -1 to 2) and, with clearLines, empties the lines it
    /// made full. An attack marks (0 to -1, 1 to 2) and destroys cells already marked (to -2).
    /// Cells off the grid are skipped.
    /// </summary>
    public void Place<T>(T piece, int x, int y, bool clearLines, bool isAttack = false) where T : class
    {
        RegionData shape = Of(piece);
        for (int i = 0; i < shape.width; i++)
            for (int j = 0; j < shape.height; j++)
            {
                int bx = x + i - (shape.width - 1) / 2;
                int by = y + j - (shape.height - 1) / 2;
                if (shape.cells[i, j] == 0 || !InBounds(bx, by))
                    continue;
                cells[bx, by] = isAttack ? Hit(cells[bx, by]) : Fill(cells[bx, by]);
            }
        if (clearLines)
            ClearLines(FullRows(), FullCols());
    }

    static int Fill(int v)
    {
        if (v == 0) return 1;
        if (v == -1) return 2;
        return v;
    }

    static int Hit(int v)
    {
        if (v == 0) return -1;
        if (v == 1) return 2;
        return -2;
    }

    // Empties the lines; dead cells stay.
    public void ClearLines(List<int> rows, List<int> cols)
    {
        foreach (int y in rows)
            for (int x = 0; x < width; x++)
                if (cells[x, y] != -2)
                    cells[x, y] = 0;
        foreach (int x in cols)
            for (int y = 0; y < height; y++)
                if (cells[x, y] != -2)
                    cells[x, y] = 0;
    }

    /// <summary>
    /// The piece's cells (in its own coordinates) that would land on a cell holding one of the
    /// states; the attack preview uses -1 and 2 to show what would be destroyed.
    /// </summary>
    public List<Integer2> CollisionCheck<T>(T piece, int x, int y, params int[] states) where T : class
    {
        RegionData shape = Of(piece);
        List<Integer2> hits = new List<Integer2>();
        for (int i = 0; i < shape.width; i++)
            for (int j = 0; j < shape.height; j++)
            {
                int bx = x + i - (shape.width - 1) / 2;
                int by = y + j - (shape.height - 1) / 2;
                if (shape.cells[i, j] != 0 && InBounds(bx, by) && System.Array.IndexOf(states, cells[bx, by]) >= 0)
                    hits.Add(new Integer2(i, j));
            }
        return hits;
    }

    /// <summary>
    /// Rows top (highest y) first, or bottom first with topRowFirst false; one text block.
    /// </summary>
    public string ToText(bool topRowFirst = true)
    {
        StringBuilder s = new StringBuilder();
        for (int r = 0; r < height; r++)
        {
            int y = topRowFirst ? height - 1 - r : r;
            for (int x = 0; x < width; x++)
                s.Append(cells[x, y].ToString().PadLeft(3));
            s.AppendLine();
        }
        return s.ToString();
    }

    public void Print(bool topRowFirst)
    {
        Debug.Log(ToText(topRowFirst));
    }

    // The grid behind a RegionData or a GridData component (PieceRep, BoardRep).
    static RegionData Of(object piece)
    {
        GridData data = piece as GridData;
        return data != null ? data.Region : (RegionData)piece;
    }
}
