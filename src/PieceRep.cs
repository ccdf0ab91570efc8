using System.Collections.Generic;

/// <summary>
/// The cells of one piece or attack pattern: a square grid of 0 (empty) and 1 (filled) built by
/// Reset from shape. Rotate turns it with the piece visuals.
/// </summary>
public class PieceRep : GridData
{
    public PieceKind shape;

    // Rows top first, '#' filled; square, so a turn keeps the size and the pivot cell.
    static readonly Dictionary<PieceKind, string[]> Shapes = new Dictionary<PieceKind, string[]>
    {
        { PieceKind._2_Straight, new[] { "..", "##" } },

        { PieceKind._3_Straight, new[] { "...", "###", "..." } },
        { PieceKind._3_Corner,   new[] { "#.", "##" } },

        { PieceKind._4_Straight, new[] { "....", "....", "####", "...." } },
        { PieceKind._4_Square,   new[] { "##", "##" } },
        { PieceKind._4_T,        new[] { ".#.", "###", "..." } },
        { PieceKind._4_S,        new[] { ".##", "##.", "..." } },
        { PieceKind._4_Z,        new[] { "##.", ".##", "..." } },
        { PieceKind._4_L,        new[] { ".#.", ".#.", ".##" } },
        { PieceKind._4_J,        new[] { ".#.", ".#.", "##." } },

        { PieceKind._5_Straight, new[] { ".....", ".....", "#####", ".....", "....." } },
        { PieceKind._5_F,        new[] { ".##", "##.", ".#." } },
        { PieceKind._5_L,        new[] { ".#..", ".#..", ".#..", ".##." } },
        { PieceKind._5_N,        new[] { "..#.", "..#.", ".##.", ".#.." } },
        { PieceKind._5_P,        new[] { "##.", "##.", "#.." } },
        { PieceKind._5_T,        new[] { "###", ".#.", ".#." } },
        { PieceKind._5_U,        new[] { "#.#", "###", "..." } },
        { PieceKind._5_V,        new[] { "#..", "#..", "###" } },
        { PieceKind._5_W,        new[] { "#..", "##.", ".##" } },
        { PieceKind._5_X,        new[] { ".#.", "###", ".#." } },
        { PieceKind._5_Y,        new[] { "..#.", ".##.", "..#.", "..#." } },
        { PieceKind._5_Z,        new[] { "##.", ".#.", ".##" } },
        { PieceKind._5_F2,       new[] { "##.", ".##", ".#." } },
        { PieceKind._5_L2,       new[] { "..#.", "..#.", "..#.", ".##." } },
        { PieceKind._5_N2,       new[] { ".#..", ".#..", ".##.", "..#." } },
        { PieceKind._5_P2,       new[] { ".##", ".##", "..#" } },
        { PieceKind._5_Y2,       new[] { ".#..", ".##.", ".#..", ".#.." } },

        // Attack patterns: power n hits n cells.
        { PieceKind._Attack_1,   new[] { "#" } },
        { PieceKind._Attack_2,   new[] { "..", "##" } },
        { PieceKind._Attack_3,   new[] { "...", "###", "..." } },
        { PieceKind._Attack_4,   new[] { "##", "##" } },
        { PieceKind._Attack_5,   new[] { ".#.", "###", ".#." } },
        { PieceKind._Attack_6,   new[] { "...", "###", "###" } },
        { PieceKind._Attack_7,   new[] { "#.#", "###", "#.#" } },
        { PieceKind._Attack_8,   new[] { "###", "#.#", "###" } },
    };

    /// <summary>
    /// Rebuilds the cells from shape, unturned. An unknown kind gives an empty grid.
    /// </summary>
    public void Reset()
    {
        string[] rows;
        if (!Shapes.TryGetValue(shape, out rows))
            rows = new string[0];
        SetParams(rows.Length, rows.Length);
        for (int r = 0; r < rows.Length; r++)
            for (int i = 0; i < rows.Length; i++)
                if (rows[r][i] == '#')
                    Set(i, rows.Length - 1 - r, 1);
    }
}
