using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One player's board (GameState adds one per player). Place applies the rules of RegionData and
/// tells the game: each changed cell goes to the player's PlayerGrid, then BlockPlaced, LineClear
/// (Lines 0 when nothing is full) and RowsCleared (when lines are full) for a placement, or
/// Attacked for an attack. A new tray empties the board and kills the cells outside it.
/// </summary>
public class BoardRep : GridData
{
    // Set by GameState.Start, after Awake.
    public int PlayerIndex { get; set; }

    void Awake()
    {
        EventSystem.Connect(Game.GameSession, GameEvents.Board.NextTray, OnNextTray);
    }

    void OnDestroy()
    {
        EventSystem.Disconnect(Game.GameSession, GameEvents.Board.NextTray, OnNextTray);
    }

    public void Clear()
    {
        Region = new RegionData(width, height);
    }

    /// <summary>
    /// Placement (clearLines true, isAttack false) or attack (false, true) of a piece at the cell
    /// (x, y) under its pivot.
    /// </summary>
    public void Place<T>(T piece, int x, int y, bool clearLines, bool isAttack) where T : class
    {
        RegionData before = Region.Copy();
        Region.Place(piece, x, y, false, isAttack);

        int targeted = 0;
        int destroyed = 0;
        for (int i = 0; i < width; i++)
            for (int j = 0; j < height; j++)
            {
                int state = Region.GetRaw(i, j);
                if (state == before.GetRaw(i, j))
                    continue;
                if (state == -2)
                    destroyed++;
                else if (state == -1 || state == 2)
                    targeted++;
                SetTile(i, j, state);
            }

        if (isAttack)
        {
            EventSystem.DispatchEvent(Game.GameSession, GameEvents.Board.Attacked, new AttackEvent(PlayerIndex, targeted, destroyed));
            return;
        }

        EventSystem.DispatchEvent(Game.GameSession, GameEvents.Board.BlockPlaced, new PlayerEvent(PlayerIndex));

        List<int> rows = Region.FullRows();
        List<int> cols = Region.FullCols();
        int lines = rows.Count + cols.Count;
        if (!clearLines)
            return;

        // A plain placement sends LineClear with no lines; PlayerGrid empties its own copy of the
        // lines on RowsCleared.
        Region.ClearLines(rows, cols);
        LineClearEvent clear = new LineClearEvent(PlayerIndex, lines, lines * (lines - 1) / 2);
        EventSystem.DispatchEvent(Game.GameSession, GameEvents.Board.LineClear, clear);
        if (lines > 0)
            EventSystem.DispatchEvent(Game.GameSession, GameEvents.Board.RowsCleared, new PlayerRowsClearedEvent(PlayerIndex, rows, cols, clear.WastedPower));
    }

    /// <summary>
    /// Value2 is the tray size left in play: the board empties, then cells at or past it in x or
    /// y die, all of them anew, as PlayerGrid counts them against the new tray.
    /// </summary>
    void OnNextTray(EventData evt)
    {
        EventData<int, int> tray = (EventData<int, int>)evt;
        if (tray.Value != PlayerIndex)
            return;
        for (int i = 0; i < width; i++)
            for (int j = 0; j < height; j++)
            {
                Region.Set(i, j, 0);
                SetTile(i, j, 0);
                if (i < tray.Value2 && j < tray.Value2)
                    continue;
                Region.Set(i, j, -2);
                SetTile(i, j, -2);
            }
    }

    void SetTile(int x, int y, int state)
    {
        PlayerGrid grid = PlayerManager.Instance.GetPlayerData(PlayerIndex).Grid;
        if (grid != null)
            grid.Set(x, y, state);
    }
}
