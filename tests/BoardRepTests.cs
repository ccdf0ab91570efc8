/*
 * Builds the smallest setup the board rules need: a PlayerManager with two player entries and a
 * meter for player 0, plus an 8x8 BoardRep owned by player 0. Every BlockPlaced, LineClear,
 * RowsCleared and Attacked event is recorded into sent in arrival order. The tests treat cell
 * values as follows: 0 open, 1 filled, -1 a marked open cell, 2 a marked cell that holds a block,
 * and -2 dead. Placements, attacks and NextTray events are checked through these values and
 * through the recorded events.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The board rules: BoardRep and PieceRep on player 0's board, with the events they send.</summary>
public class BoardRepTests : System.IDisposable
{
    readonly BoardRep board;
    readonly List<EventData> sent = new List<EventData>();

    public BoardRepTests()
    {
        MatchTests.ClearWorld();
        GameObject go = new GameObject("Rules");
        PlayerManager players = go.AddComponent<PlayerManager>();
        // Only player 0 gets a PowerMeter; these tests use player 0's board alone.
        players.Players = new[] { new PlayerManager.PlayerData(), new PlayerManager.PlayerData() };
        players.Players[0].Meter = go.AddComponent<PowerMeter>();
        players.MeterConfig = new PlayerManager.PowerMeterConfig();
        board = go.AddComponent<BoardRep>();
        board.SetParams(8, 8);
        board.PlayerIndex = 0;
        // All four names share one handler, so sent keeps their relative order. Tests index into
        // sent for that reason.
        foreach (string name in new[] { "BlockPlaced", "LineClear", "RowsCleared", "Attacked" })
            EventSystem.Connect(Game.GameSession, name, sent.Add);
    }

    public void Dispose()
    {
        MatchTests.ClearWorld();
    }

    static PieceRep Piece(PieceKind kind)
    {
        PieceRep piece = new GameObject(kind.ToString()).AddComponent<PieceRep>();
        piece.shape = kind;
        piece.Reset();
        return piece;
    }

    [Fact]
    public void PlacementFillsOpenCellsAndClearsFullLinesWithBonus()
    {
        PieceRep bar = Piece(PieceKind._4_Straight);     // cells x-1..x+2 on row y
        // At x 0 the bar's first cell would be at x -1.
        Assert.False(board.CheckPlace(bar, 0, 0));       // one cell off the board
        board.Set(2, 0, -1);                             // a marked open cell takes a piece too
        // Covers x 0..3 of row 0; the marked cell at x 2 becomes 2 and x 4 stays open.
        board.Place(bar, 1, 0, true, false);
        Assert.Equal(new int?[] { 1, 1, 2, 1, 0 }, new[] { board.Get(0, 0), board.Get(1, 0), board.Get(2, 0), board.Get(3, 0), board.Get(4, 0) });
        Assert.False(board.CheckPlace(bar, 2, 0));       // overlaps
        Assert.Equal(2, sent.Count);                     // BlockPlaced, then LineClear with no lines
        Assert.Equal(0, Assert.IsType<LineClearEvent>(sent[1]).Lines);

        // Row 0 and column 7 fill with one piece: two lines, bonus 1. A dead cell counts as full
        // and stays.
        for (int y = 1; y < 7; y++)
            board.Set(7, y, 1);
        board.Set(7, 7, -2);
        sent.Clear();
        // At x 5 the bar covers 4..7. With 0..3 already filled, row 0 is full, and column 7 is
        // full counting its dead bottom cell.
        board.Place(bar, 5, 0, true, false);
        LineClearEvent clear = Assert.IsType<LineClearEvent>(sent[1]);
        Assert.Equal((2, 1, 3), (clear.Lines, clear.Bonus, clear.Total));
        PlayerRowsClearedEvent rows = Assert.IsType<PlayerRowsClearedEvent>(sent[2]);
        Assert.Equal(new[] { 0 }, rows.rows);
        Assert.Equal(new[] { 7 }, rows.cols);
        // Cleared cells return to 0, while the dead cell keeps -2.
        Assert.Equal(new int?[] { 0, 0, 0, -2 }, new[] { board.Get(3, 0), board.Get(7, 0), board.Get(7, 3), board.Get(7, 7) });
    }

    [Fact]
    public void AttackMarksThenDestroysAndPreviewShowsWhatDies()
    {
        PieceRep square = Piece(PieceKind._4_Square);    // cells x..x+1, y..y+1
        board.Place(square, 0, 0, true, false);
        PieceRep ring = Piece(PieceKind._Attack_8);       // 3x3 less its middle, around (x, y)
        // Around (0,0) the ring would leave the board. With the extra true argument it may cover
        // the square's filled cells around (1,1).
        Assert.True(board.CheckPlace(ring, 0, 0, true) == false && board.CheckPlace(ring, 1, 1, true));
        sent.Clear();

        board.Place(ring, 1, 1, false, true);
        AttackEvent first = Assert.IsType<AttackEvent>(Assert.Single(sent));
        // The first hit targets all 8 ring cells and destroys none; it only marks them.
        Assert.Equal((0, 8, 0), (first.Player, first.TargetedCount, first.DestroyedCount));
        Assert.Equal(new int?[] { 2, 2, 1, -1 }, new[] { board.Get(0, 0), board.Get(1, 0), board.Get(1, 1), board.Get(2, 2) });
        // Counts ring cells holding -1 or 2. At (1,1) all 8 are marked. At (2,2) the ring overlaps
        // the marked ring only at (1,2) and (2,1), so the count is 2.
        Assert.Equal(8, board.CollisionCheck(ring, 1, 1, -1, 2).Count);
        Assert.Equal(2, board.CollisionCheck(ring, 2, 2, -1, 2).Count);

        // Marks the filled middle cell (1,1), which turns it into 2.
        board.Place(Piece(PieceKind._Attack_1), 1, 1, false, true);   // a filled cell gets marked
        board.Place(ring, 1, 1, false, true);
        AttackEvent second = Assert.IsType<AttackEvent>(sent[sent.Count - 1]);
        // A second ring on cells that are already marked destroys all 8.
        Assert.Equal((0, 8), (second.TargetedCount, second.DestroyedCount));
        // Destroyed cells become dead (-2) whether they held a block or not. The middle (1,1) lies
        // outside the ring and keeps 2.
        Assert.Equal(new int?[] { -2, -2, 2, -2 }, new[] { board.Get(0, 0), board.Get(2, 2), board.Get(1, 1), board.Get(0, 2) });
        Assert.False(board.CheckPlace(Piece(PieceKind._2_Straight), 0, 0));
    }

    [Fact]
    public void NextTrayLeavesTheInnerBoardOpenAndRotationTurnsPieces()
    {
        board.Place(Piece(PieceKind._4_Square), 3, 3, true, false);
        EventSystem.DispatchEvent(Game.GameSession, "NextTray", new EventData<int, int>(1, 7));
        Assert.Equal(1, board.Get(3, 3));                 // another player's tray
        EventSystem.DispatchEvent(Game.GameSession, "NextTray", new EventData<int, int>(0, 7));
        // NextTray(0, n) clears the board and leaves the top-left n by n cells open, killing the
        // rest. With n 7 that gives 64 - 49 = 15 dead cells; with n 6, 64 - 36 = 28.
        Assert.Equal(new int?[] { 0, -2, -2, 0 }, new[] { board.Get(3, 3), board.Get(7, 0), board.Get(0, 7), board.Get(6, 6) });
        Assert.Equal(15, board.Find(new List<int> { -2 }).Count);
        EventSystem.DispatchEvent(Game.GameSession, "NextTray", new EventData<int, int>(0, 6));
        Assert.Equal(28, board.Find(new List<int> { -2 }).Count);

        // _4_L: (x,y+1) (x,y) (x,y-1) (x+1,y-1). Turned as the visuals turn for RotDir.Clockwise
        // (+90 degrees): (x-1,y) (x,y) (x+1,y) (x+1,y+1).
        PieceRep l = Piece(PieceKind._4_L);
        // Unturned at (5,1), the L's last cell lands on (6,0), which the tray change killed.
        Assert.False(board.CheckPlace(l, 5, 1));          // (6,0) is dead
        l.Rotate(1, RotDir.Clockwise);
        board.Place(l, 4, 1, true, false);
        Assert.Equal(new int?[] { 1, 1, 1, 1, 0 }, new[] { board.Get(3, 1), board.Get(4, 1), board.Get(5, 1), board.Get(5, 2), board.Get(4, 2) });
        RegionData turned = l.Copy();
        turned.Rotate(1, RotDir.Counterwise);
        turned.Rotate(3, RotDir.Clockwise);
        turned.Rotate(1, RotDir.Clockwise);
        // l was already turned once. The copy adds one counterclockwise and four clockwise turns,
        // a net three, which makes four quarter turns in all and returns the piece to its unturned
        // shape.
        Assert.Equal(Piece(PieceKind._4_L).Region.ToText(), turned.ToText());
    }
}
