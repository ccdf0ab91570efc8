/*
 * Tracks one player's 8×8 board, the lines on it that are inert or hurt, and when the player gets
 * a new tray or loses. SetTile is the single writer of LocalGridData. Each change to it goes out
 * as a TileStateUpdate event. Turning a tile to -2 also costs the current tray a unit and flags
 * that tile's row and column as inert. That runs UpdateInertState, which reports progress and
 * checks the current tray's lose threshold. Crossing the threshold asks LateUpdate to start a new
 * tray, or on the third tray enters the lose state. Cleared rows and columns arrive as events,
 * reset tiles to 0, and may award a full-board bonus.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WorldGrids;

public class PlayerGrid : MonoBehaviour
{
    public int PlayerIndex;
    private bool GameOver;
    private Int2 Size = new Int2(8, 8);
    /// <summary>
    /// Parallel per-line flags sized from Size in Start, with counters that change only when a flag
    /// flips, so each count always equals its number of true entries.
    /// </summary>
    private bool[] InertRows;
    private bool[] InertCols;
    private bool[] HurtRows;
    private bool[] HurtCols;
    private int InertRowsCount;
    private int InertColsCount;
    private int HurtRowsCount;
    private int HurtColsCount;
    private int TrayCount;
    /// <summary>
    /// Indexed by TrayCount (0–2); each tray starts at 64 units and loses one for every tile turned
    /// to -2 during it.
    /// </summary>
    private int[] UnitsRemaining = new int[3];
    /// <summary>
    /// Per-tray threshold: the tray is spent once its UnitsRemaining falls to this value or below.
    /// </summary>
    private int[] LoseCondition = new int[3];
    private PlayerManager.PlayerData PlayerData;
    private bool TriggerNewTray;
    /// <summary>
    /// False once a positive tile is placed; CheckForFullClear uses it so the full-clear bonus
    /// needs new tiles since the last tray or bonus.
    /// </summary>
    private bool boardIsClear = true;
    private int[,] LocalGridData = new int[8, 8];
    private bool AllowNewTray = true;

    /// <summary>
    /// A row counts as damaged if it is either inert or hurt, e.g. inert {F,T} and hurt {T,F} give
    /// {T,T}.
    /// </summary>
    public bool[] GetDamagedRows()
    {
        bool[] damaged = new bool[InertRows.Length];
        for (int i = 0; i < InertRows.Length; ++i)
            damaged[i] = InertRows[i] || HurtRows[i];
        return damaged;
    }

    public bool[] GetDamagedCols()
    {
        bool[] damaged = new bool[InertCols.Length];
        for (int i = 0; i < InertCols.Length; ++i)
            damaged[i] = InertCols[i] || HurtCols[i];
        return damaged;
    }

    /// <summary>
    /// NewTray is deferred to LateUpdate, so any number of requests made by events during a frame
    /// produce at most one tray.
    /// </summary>
    private void LateUpdate()
    {
        if (TriggerNewTray)
            NewTray();
    }

    /// <summary>
    /// AllowNewTray is cleared when a tray is requested and only restored here, so trays are at
    /// least five seconds apart.
    /// </summary>
    private IEnumerator NewTrayCooldown()
    {
        yield return new WaitForSeconds(5f);
        AllowNewTray = true;
    }

    private void Start()
    {
        EventSystem.Connect(Game.GameSession, GameEvents.Board.RowsCleared, OnRowsCleared);
        EventSystem.Connect(Game.GameSession, GameEvents.Board.Attacked, OnAttacked);
        EventSystem.Connect(Game.GameSession, GameEvents.Board.NextTrayCheat, OnNextTrayCheat);
        PlayerData = PlayerManager.Instance.RegisterWithPlayer(this, PlayerIndex);
        InertRows = new bool[Size.Y];
        InertCols = new bool[Size.X];
        HurtRows = new bool[Size.Y];
        HurtCols = new bool[Size.X];
        // With thresholds 56, 42 and 30, trays 0, 1 and 2 end after 8, 22 and 34 tiles turn inert
        // while they are current.
        UnitsRemaining[0] = 64;
        UnitsRemaining[1] = 64;
        UnitsRemaining[2] = 64;
        LoseCondition[0] = 56;
        LoseCondition[1] = 42;
        LoseCondition[2] = 30;
    }

    public void Set(int x, int y, int state, bool animate = true)
    {
        SetTile(x, y, state, animate);
    }

    /// <summary>
    /// Marks both lines through the tile as inert without the hurt flag, then rechecks progress and
    /// the lose condition.
    /// </summary>
    public void UpdateInert(Int2 index)
    {
        UpdateInertRow(index, false);
        UpdateInertCol(index, false);
        UpdateInertState();
    }

    private void OnNextTrayCheat(EventData evt)
    {
        // A request is ignored during the cooldown, even before it is checked for this player.
        if (!AllowNewTray)
            return;
        EventData<int> eventData = (EventData<int>)evt;
        if (eventData.Value != PlayerIndex)
            return;
        TriggerNewTray = true;
        AllowNewTray = false;
    }

    private void NewTray()
    {
        boardIsClear = true;
        TriggerNewTray = false;
        ++TrayCount;
        this.StartCoroutine(NewTrayCooldown());
        // The second value is 8 minus the new tray count (7 after the first tray), which
        // RowFeedback turns back into a tray number.
        EventSystem.DispatchEvent(Game.GameSession, GameEvents.Board.NextTray, new EventData<int, int>(PlayerIndex, 8 - TrayCount));
    }

    private void UpdateInertState()
    {
        if (TrayCount < 3)
        {
            // Reports only while a tray is in progress; occupiedCount is units used this tray,
            // e.g. tray 1 with 40 remaining gives 64 − 40 − 15 = 9.
            int hurt = HurtColsCount + HurtRowsCount;
            int occupiedCount = 64 - UnitsRemaining[TrayCount];
            if (TrayCount == 1)
                occupiedCount -= 15;
            else if (TrayCount == 2)
                occupiedCount -= 28;
            EventSystem.DispatchEvent(Game.GameSession, GameEvents.Board.UpdateInertState, new PlayerInertUpdateEvent(PlayerIndex, occupiedCount, hurt, TrayCount));
        }
        // On trays 0 and 1, reaching the threshold asks for the next tray; on tray 2 it ends the
        // game. ActivateLoseState also checks GameOver, so the lose event fires once.
        if (CheckForLoseState())
        {
            if (TrayCount < 3 && AllowNewTray)
            {
                TriggerNewTray = true;
                AllowNewTray = false;
            }
            if (TrayCount == 2)
            {
                if (GameOver)
                    return;
                ActivateLoseState();
            }
        }
    }

    /// <summary>
    /// With clear false the row becomes inert, and hurt sets or clears its hurt flag. With clear
    /// true both flags are cleared. Either way a RowDeactivate or RowActivate event (isCol false)
    /// is sent.
    /// </summary>
    public void UpdateInertRow(Int2 pos, bool clear = false, bool hurt = false)
    {
        int index = pos.Y;
        if (!clear)
        {
            if (!InertRows[index])
            {
                InertRows[index] = true;
                ++InertRowsCount;
            }
            if (hurt)
                SetHurtRow(index, true);
            else if (!hurt && InertRows[index])
                SetHurtRow(index, false);
            EventSystem.DispatchEvent(Game.GameSession, GameEvents.Board.RowDeactivate, new RowEvent(PlayerIndex, false, pos));
        }
        else
        {
            SetHurtRow(index, false);
            if (InertRows[index])
            {
                InertRows[index] = false;
                --InertRowsCount;
            }
            EventSystem.DispatchEvent(Game.GameSession, GameEvents.Board.RowActivate, new RowEvent(PlayerIndex, false, pos));
        }
    }

    /// <summary>
    /// Early return on no change keeps HurtRowsCount from drifting on repeated calls.
    /// </summary>
    private void SetHurtRow(int row, bool value)
    {
        if (value == HurtRows[row])
            return;
        HurtRows[row] = value;
        if (value)
            ++HurtRowsCount;
        else
            --HurtRowsCount;
    }

    private void SetHurtCol(int col, bool value)
    {
        if (value == HurtCols[col])
            return;
        HurtCols[col] = value;
        if (value)
            ++HurtColsCount;
        else
            --HurtColsCount;
    }

    /// <summary>
    /// Column twin of UpdateInertRow: it uses pos.X and sends the same events with isCol true.
    /// </summary>
    private void UpdateInertCol(Int2 pos, bool clear = false, bool hurt = false)
    {
        int index = pos.X;
        if (!clear)
        {
            if (!InertCols[index])
            {
                InertCols[index] = true;
                ++InertColsCount;
            }
            if (hurt)
                SetHurtCol(index, true);
            else if (!hurt && InertCols[index])
                SetHurtCol(index, false);
            EventSystem.DispatchEvent(Game.GameSession, GameEvents.Board.RowDeactivate, new RowEvent(PlayerIndex, true, pos));
        }
        else
        {
            if (InertCols[index])
            {
                InertCols[index] = false;
                --InertColsCount;
            }
            SetHurtCol(index, false);
            EventSystem.DispatchEvent(Game.GameSession, GameEvents.Board.RowActivate, new RowEvent(PlayerIndex, true, pos));
        }
    }

    public void ActivateLoseState()
    {
        if (GameOver)
            return;
        GameOver = true;
        EventSystem.DispatchEvent(Game.GameSession, GameEvents.Player.EnterLoseState, new PlayerEvent(PlayerIndex));
    }

    /// <summary>
    /// Short-circuit keeps TrayCount 3 or more from indexing past the three-element arrays; past
    /// the last tray the check always reports lose.
    /// </summary>
    private bool CheckForLoseState()
    {
        return TrayCount > 2 || UnitsRemaining[TrayCount] <= LoseCondition[TrayCount];
    }

    /// <summary>
    /// StartCoroutine runs this up to its first yield at once, so the animation event is sent
    /// before ClearLine resets any tiles. The max-power flag is refreshed 0.32 s later.
    /// </summary>
    public IEnumerator ClearLineAnim(bool isRow, int line)
    {
        EventSystem.DispatchEvent(Game.GameSession, GameEvents.Board.LineClearAnimation, new EventData<bool, int, int>(isRow, line, PlayerIndex));
        yield return new WaitForSeconds(0.32f);
        PlayerData.Meter.UpdateMaxPowerFlag();
    }

    private bool InGridBounds(Int2 index)
    {
        if (index.X >= Size.X)
            return false;
        if (index.X < 0)
            return false;
        if (index.Y >= Size.Y)
            return false;
        if (index.Y < 0)
            return false;
        return true;
    }

    /// <summary>
    /// Tiles at -2 are skipped, so inert tiles survive a line clear. LocalGridData is indexed [x,
    /// y], so a row fixes y and a column fixes x.
    /// </summary>
    private void ClearLine(bool isRow, int line)
    {
        this.StartCoroutine(ClearLineAnim(isRow, line));
        if (isRow)
        {
            for (int x = 0; x < Size.X; ++x)
            {
                if (LocalGridData[x, line] != -2)
                    SetTile(x, line, 0);
            }
        }
        else
        {
            for (int y = 0; y < Size.Y; ++y)
            {
                if (LocalGridData[line, y] != -2)
                    SetTile(line, y, 0);
            }
        }
    }

    public void DropPenalty()
    {
        PlayerData.Controller.ApplyPowerPenalty();
    }

    /// <summary>
    /// Rebuilds every column's and row's inert and hurt flags from the grid, then runs one
    /// UpdateInertState.
    /// </summary>
    private void UpdateIsolatedUnits()
    {
        int x;
        int y;
        Int2 index = new Int2(0, 0);
        for (x = 0; x < Size.X; ++x)
        {
            bool hurt = false;
            bool colInert = false;
            for (y = 0; y < Size.Y; ++y)
            {
                // In a column scan, an inert tile resets hurt, so hurt only reflects isolated open
                // tiles below the last inert tile, and index holds the last of them.
                bool isInert = LocalGridData[x, y] == -2;
                if (isInert)
                {
                    colInert = true;
                    hurt = false;
                }
                if (!isInert && IsUnitIsolated(x, y))
                {
                    hurt = true;
                    index = new Int2(x, y);
                }
            }
            if (hurt)
                UpdateInertCol(index, hurt: true);
            else if (colInert)
                UpdateInertCol(new Int2(x, y));
            else
                UpdateInertCol(new Int2(x, y), true);
        }
        for (y = 0; y < Size.Y; ++y)
        {
            bool hurt = false;
            bool rowInert = false;
            for (x = 0; x < Size.X; ++x)
            {
                // A row scan stops at the first inert tile, and hurt records only the first
                // isolated tile before it.
                if (LocalGridData[x, y] == -2)
                {
                    rowInert = true;
                    hurt = false;
                    break;
                }
                if (!hurt && IsUnitIsolated(x, y))
                {
                    hurt = true;
                    index = new Int2(x, y);
                }
            }
            if (hurt)
                UpdateInertRow(index, hurt: true);
            else if (rowInert)
                UpdateInertRow(new Int2(x, y));
            else
                UpdateInertRow(new Int2(x, y), true);
        }
        UpdateInertState();
    }

    /// <summary>
    /// An open tile is isolated when none of its four neighbours is open, counting edges as closed.
    /// For example, (0,0) is isolated if (1,0) and (0,1) are both filled.
    /// </summary>
    private bool IsUnitIsolated(int x, int y)
    {
        if (!IsOpen(x, y))
            return false;
        return (!IndexInBounds(x + 1, y) || !IsOpen(x + 1, y)) && (!IndexInBounds(x - 1, y) || !IsOpen(x - 1, y)) && (!IndexInBounds(x, y + 1) || !IsOpen(x, y + 1)) && (!IndexInBounds(x, y - 1) || !IsOpen(x, y - 1));
    }

    /// <summary>
    /// Both 0 and -1 count as open; -2 and positive states do not.
    /// </summary>
    private bool IsOpen(int x, int y)
    {
        if (LocalGridData[x, y] == 0)
            return true;
        return LocalGridData[x, y] == -1;
    }

    private void SetTile(int x, int y, int state, bool animate = true)
    {
        // Writing the same state is a no-op, so a tile is charged against UnitsRemaining only when
        // it first turns -2.
        if (LocalGridData[x, y] == state)
            return;
        LocalGridData[x, y] = state;
        if (state > 0)
            boardIsClear = false;
        if (state == -2)
        {
            // After the third tray, -2 tiles still update inert lines but no longer decrement any
            // count.
            if (TrayCount < 3)
                --UnitsRemaining[TrayCount];
            UpdateInert(new Int2(x, y));
        }
        // Each tile event carries the tray size, 8 − TrayCount, matching the NextTray event.
        TileData data = new TileData(PlayerIndex, new Integer2(x, y), 8 - TrayCount, state, animate);
        EventSystem.DispatchEvent(Game.GameSession, GameEvents.Board.TileStateUpdate, data);
    }

    private bool IndexInBounds(int x, int y)
    {
        return IndexInBounds(new Int2(x, y));
    }

    private bool IndexInBounds(Int2 index)
    {
        if (index.X < 0)
            return false;
        if (index.Y < 0)
            return false;
        if (index.X >= Size.X)
            return false;
        if (index.Y >= Size.Y)
            return false;
        return true;
    }

    private void OnAttacked(EventData evt)
    {
        // The direct cast throws if the event is not an AttackEvent.
        if (((AttackEvent)evt).Player != PlayerIndex)
            return;
        UpdateInertState();
    }

    private void OnRowsCleared(EventData evt)
    {
        PlayerRowsClearedEvent clearedEvent = evt as PlayerRowsClearedEvent;
        if (clearedEvent.playerIndex != PlayerIndex)
            return;
        // Rows are cleared before columns; intersection tiles are already 0 in the second pass, so
        // SetTile skips them.
        foreach (int row in clearedEvent.rows)
            ClearLine(true, row);
        foreach (int col in clearedEvent.cols)
            ClearLine(false, col);
        CheckForFullClear();
    }

    private void CheckForFullClear()
    {
        // There is no full-clear bonus after the third tray.
        if (TrayCount >= 3)
            return;
        int width = LocalGridData.GetLength(0);
        int height = LocalGridData.GetLength(1);
        for (int x = 0; x < width; ++x)
        {
            for (int y = 0; y < height; ++y)
            {
                // Any positive tile means the board is not clear; it also marks boardIsClear false
                // so a later full clear can pay out.
                if (LocalGridData[x, y] > 0)
                {
                    boardIsClear = false;
                    return;
                }
            }
        }
        // The bonus fires only if a tile was placed since the last tray or full clear. This
        // prevents repeat bonuses on an already empty board.
        if (!boardIsClear)
        {
            EventSystem.DispatchEvent(Game.GameSession, GameEvents.Board.FullBoardClear, new EventData<int>(PlayerIndex));
            SoundManager.Instance.PlayOnce(SoundManager.Instance.TechBonusClip, "SFX");
        }
        boardIsClear = true;
    }
}
