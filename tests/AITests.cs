/*
 * Drives the game from boot through the menus into matches against the AI, and checks what the
 * bots do through BlockPlaced and Attacked events recorded into two lists. Later tests load the
 * game scene directly, set the AI profile, boards and tray slots by hand, and read the commands a
 * planner queues. The constructor and Dispose both clear the world, so no test sees objects left
 * by another. StartVersusAI connects the recording handlers only once the match is running, so it
 * must come before any check on the lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class AITests : IDisposable
{
    /// <summary>
    /// Player index of each BlockPlaced event, in arrival order; stays empty until StartVersusAI
    /// connects its handler.
    /// </summary>
    readonly List<int> placed = new List<int>();
    /// <summary>
    /// Player field of each Attacked event. BoardRepTests shows this is the index of the board that
    /// was hit.
    /// </summary>
    readonly List<int> attacked = new List<int>();

    public AITests()
    {
        MatchTests.ClearWorld();
    }

    public void Dispose()
    {
        MatchTests.ClearWorld();
    }

    /// <summary>From the splash to a game against the AI at the menu's entry of that index.</summary>
    void StartVersusAI(int entry)
    {
        StartProgramTests.Boot();
        // Fixed input script that reaches the AI list; each extra Vertical -1 tap in the loop
        // below moves one entry further, so entry 2 needs two taps and gives the Hard bot.
        StartProgramTests.Run("wait 70", "press Submit", "wait 5", "tap Vertical -1", "press Submit", "wait 5");
        for (int i = 0; i < entry; i++)
            StartProgramTests.Run("tap Vertical -1");
        StartProgramTests.Run("press Submit", "seconds 12");
        // Handlers are connected after the wait, so events from before the match is running are
        // not recorded. The casts assume these events always carry PlayerEvent and AttackEvent
        // data.
        EventSystem.Connect(Game.GameSession, GameEvents.Board.BlockPlaced, e => placed.Add(((PlayerEvent)e).playerIndex));
        EventSystem.Connect(Game.GameSession, GameEvents.Board.Attacked, e => attacked.Add(((AttackEvent)e).Player));
    }

    static AIInput AI(int player)
    {
        // Controller objects are numbered from 1, so player 1 maps to "P2 Controller".
        return GameObject.Find("P" + (player + 1) + " Controller").GetComponent<AIInput>();
    }

    static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<Text>().text;
    }

    [Fact]
    public void VersusHardAIPicksPlacesAndAttacksWhilePlayerOneIdles()
    {
        // Error count snapshot taken before the game starts; the last assert fails if anything was
        // logged as an error during the match.
        int errors = Debug.ErrorCount;
        StartVersusAI(2);
        Assert.Equal("Game_New", SceneManager.GetActiveScene().name);
        Assert.Equal(AIDifficulty.Hard, GameModeManager.Instance.GetDifficulty());
        Assert.Equal("Hard Bot", Text("P2 Name"));
        Assert.True(AI(1).AutoStep);
        // Player one is left without an automatic controller, so any placement by index 0 would
        // fail the DoesNotContain check below.
        Assert.False(AI(0).AutoStep);

        StartProgramTests.Run("seconds 40");
        Assert.True(placed.Count(p => p == 1) >= 5);
        Assert.DoesNotContain(0, placed);
        // At least one attack landed on player one's board, which shows the bot attacked.
        Assert.Contains(0, attacked);
        Assert.Equal(errors, Debug.ErrorCount);
    }

    [Fact]
    public void AutoplayPlaysBothSidesUntilTurnedOff()
    {
        StartVersusAI(0);
        // Shift+C turns on DevCheats (asserted in the next test), then AutoplayOn makes both
        // controllers step themselves.
        StartProgramTests.Run("hold LeftShift", "press C", "release LeftShift", "press AutoplayOn");
        Assert.True(GameModeManager.Instance.IsAutoplayOn());
        Assert.True(AI(0).AutoStep && AI(1).AutoStep);

        StartProgramTests.Run("seconds 20");
        Assert.Contains(0, placed);
        Assert.Contains(1, placed);
        // Under autoplay, player one's name slot shows the Inferno bot.
        Assert.Equal("Inferno Bot", Text("P1 Name"));

        StartProgramTests.Run("press AutoplayOff", "seconds 1");
        Assert.False(GameModeManager.Instance.IsAutoplayOn());
        Assert.False(AI(0).AutoStep || AI(1).AutoStep);
        // Cleared only after autoplay is off and a second has passed, so ten quiet seconds with no
        // placement show that neither side still plays.
        placed.Clear();
        StartProgramTests.Run("seconds 10");
        Assert.Empty(placed);
    }

    [Fact]
    public void CheatKeysWorkOnlyWhileShiftCHasTurnedThemOn()
    {
        StartProgramTests.Boot();
        StartProgramTests.Run("wait 70", "press Submit", "wait 5", "hold LeftShift", "press C", "release LeftShift");
        Assert.True(DevCheats.Instance.enabled);

        StartProgramTests.Run("press Submit", "wait 5", "press L");
        // The two L presses toggle the enabled state of the cheat's slide logic: off after the
        // first press, back on after the second.
        SelectionSlide keyboard = UnityEngine.Object.FindObjectOfType<ToggleKeyboardCheat>().slideLogic;
        Assert.False(keyboard.enabled);
        StartProgramTests.Run("press L");
        Assert.True(keyboard.enabled);

        StartProgramTests.Run("tap p1Horizontal -1", "tap p2Horizontal 1", "wait 20", "press Submit", "seconds 12.5");
        bool? ab = null;
        // Nullable so that Assert.True below fails if the ABCheat event never arrives.
        EventSystem.Connect(Game.GameSession, GameEvents.Board.ABCheat, e => ab = ((EventData<bool>)e).Value);
        // The asserts below check the resulting state as a whole: music volume 4, meters at 1 and
        // 3, the AB flag set, and cell (7,7) of board 0 dead (-2).
        StartProgramTests.Run("press MusicDown", "press T", "press O", "press Alpha1", "press P1Loses", "seconds 3");
        Assert.Equal(4, SoundManager.Instance.MusicVolume);
        Assert.Equal(1f, PlayerManager.Instance.GetPlayerData(0).Meter.Power);
        Assert.Equal(3f, PlayerManager.Instance.GetPlayerData(1).Meter.Power);
        Assert.True(ab);
        Assert.Equal(-2, GameState.Instance.GetBoard(0).Get(7, 7));
        Assert.Equal(0, GameState.Instance.GetBoard(1).Get(7, 7));

        StartProgramTests.Run("press AutoplayOn");
        Assert.True(GameModeManager.Instance.IsAutoplayOn());
        // Shift+C a second time turns the cheats off, so the P2Loses press that follows leaves
        // board 1's cell (7,7) open.
        StartProgramTests.Run("press AutoplayOff", "hold LeftShift", "press C", "release LeftShift", "press P2Loses", "seconds 3");
        Assert.False(GameModeManager.Instance.IsAutoplayOn());
        Assert.False(DevCheats.Instance.enabled);
        Assert.Equal(0, GameState.Instance.GetBoard(1).Get(7, 7));

        // After autoplay the controllers answer the devices the side selection gave them again.
        StartProgramTests.Run("press p1Select", "wait 10");
        Assert.True(PlayerManager.Instance.GetPlayerData(0).Controller.PlacingCursor.HasSelection());
    }

    // ---- Move choice of SAIP_FillLinesFirst, player 2's strategy, in the game scene before it starts ----

    /// <summary>The game scene, built and started, with the AI's profile and the trays left empty.</summary>
    static SAIP_FillLinesFirst Planner(AIDifficulty profile)
    {
        // The two frames let the loaded scene's objects be created and started before the profile
        // event goes out. First throws if no profile carries the requested label.
        Scenes.Register();
        SceneManager.LoadScene(Scenes.GameScene);
        Engine.Frame();
        Engine.Frame();
        EventSystem.DispatchEvent(Game.GameSession, GameEvents.AI.LoadProfile,
            new EventData<ShapeAIProfile>(AIProfiles.All().First(p => p.Label == profile)));
        return GameObject.Find("P2 Controller").GetComponent<SAIP_FillLinesFirst>();
    }

    static void GiveTray(int slot, PieceKind kind)
    {
        // Slot numbers fill the grid two per row index: slot 3 reads [1, 1] and slot 2 reads [0,
        // 1].
        SelectionItem item = SelectionGridLogic.Instance.GetItems()[slot % 2, slot / 2];
        item.GiveItem(UnityEngine.Object.FindObjectOfType<PieceSpawner>().GeneratePiece(kind).GetComponent<GamePiece>());
    }

    /// <summary>Steps the planner until it has queued its next move, and returns the move.</summary>
    static List<SAIMsg> Plan(ShapeAIPlayer planner)
    {
        List<SAIMsg> commands = new List<SAIMsg>();
        // Steps at most 100 times and stops after the first step that queues anything, draining
        // every command that step queued. Returns an empty list if no step queues a command.
        for (int i = 0; i < 100 && commands.Count == 0; i++)
        {
            planner.Step();
            for (SAIMsg cmd = planner.PopCommand(); cmd != null; cmd = planner.PopCommand())
                commands.Add(cmd);
        }
        return commands;
    }

    static T Data<T>(SAIMsg cmd) where T : SAI_Cmd
    {
        // The cast throws if the message carries a different command type, which also makes the
        // test fail.
        return ((SAIMsg<T>)cmd).GetCmdData();
    }

    [Fact]
    public void PerfectPlannerTakesTheMoveThatClearsALine()
    {
        SAIP_FillLinesFirst planner = Planner(AIDifficulty.Inferno);
        BoardRep board = GameState.Instance.GetBoard(1);
        // Fills x 0..4 of row 0 and leaves x 5..7 open, so only a three-long piece laid flat
        // completes the row.
        for (int x = 0; x < 5; x++)
            board.Set(x, 0, 1);
        GiveTray(0, PieceKind._4_Square);
        GiveTray(3, PieceKind._3_Straight);

        List<SAIMsg> move = Plan(planner);
        Assert.Equal(new[] { SAICMD.Select, SAICMD.Rotate, SAICMD.Place }, move.Select(m => m.Cmd));
        SAI_Select select = Data<SAI_Select>(move[0]);
        // The straight in slot 3 is chosen over the square in slot 0 because only the straight
        // clears the row.
        Assert.Equal((3, PieceKind._3_Straight), (select.choice, select.attempt));

        // The move, played on the board: the straight turned as asked lands on x 5..7 of row 0.
        SelectionItem item = SelectionGridLogic.Instance.GetItem(select.choice);
        // The move is replayed on a copy of the board, so the game board itself is left unchanged.
        RegionData piece = item.CopyObject();
        SAI_Rotate rotate = Data<SAI_Rotate>(move[1]);
        piece.Rotate(rotate.times, rotate.rot);
        Pair<int, int> at = Data<SAI_Place>(move[2]).target;
        RegionData after = board.Copy();
        Assert.True(after.CheckPlace(piece, at.First, at.Second));
        after.Place(piece, at.First, at.Second, false);
        Assert.Equal(new List<int> { 0 }, after.FullRows());
    }

    [Fact]
    public void EliminationAttackAimsAtTheFirstMarkedCellOfTheOpponent()
    {
        SAIP_FillLinesFirst planner = Planner(AIDifficulty.Hard);
        // Board 0 gets one marked cell (-1) and one cell holding 2. The attack must aim at the -1
        // cell at (4,5).
        GameState.Instance.GetBoard(0).Set(4, 5, -1);
        GameState.Instance.GetBoard(0).Set(6, 2, 2);
        PlayerManager.Instance.GetPlayerData(1).Meter.Power = 1f;
        GiveTray(0, PieceKind._4_Square);

        // With power at 1, the planner queues a lone attack command and no Select or Place, even
        // though a square sits in the tray.
        SAIMsg attack = Assert.Single(Plan(planner));
        Pair<int, int> at = Data<SAI_Attack>(attack).target;
        Assert.Equal((4, 5), (at.First, at.Second));
    }

    [Fact]
    public void WithNoPlaceLeftThePlannerLocksAndDrops()
    {
        SAIP_FillLinesFirst planner = Planner(AIDifficulty.Easy);
        BoardRep board = GameState.Instance.GetBoard(1);
        // Checkerboard of 0 and 1: every open cell's four neighbours are filled, so a two-cell
        // straight fits nowhere.
        for (int x = 0; x < 8; x++)
            for (int y = 0; y < 8; y++)
                board.Set(x, y, (x + y) % 2);
        GiveTray(1, PieceKind._2_Straight);

        SAIMsg drop = Assert.Single(Plan(planner));
        Assert.Equal(SAICMD.Drop, drop.Cmd);
        Assert.True(planner.Locked());
    }

    [Fact]
    public void RandomPlannerPicksAPlacementThatFitsAndGivesUpWithNothingToPlace()
    {
        Planner(AIDifficulty.Easy);
        SAIP_RandomButValid planner = GameObject.Find("P2 Controller").AddComponent<SAIP_RandomButValid>();
        // Step(true) reports false while every tray slot is empty.
        Assert.False(planner.Step(true));
        GiveTray(2, PieceKind._5_L);

        List<SAIMsg> move = Plan(planner);
        Assert.Equal(new[] { SAICMD.Select, SAICMD.Rotate, SAICMD.Place }, move.Select(m => m.Cmd));
        SAI_Select select = Data<SAI_Select>(move[0]);
        Assert.Equal((2, PieceKind._5_L), (select.choice, select.attempt));
        RegionData piece = SelectionGridLogic.Instance.GetItem(2).CopyObject();
        SAI_Rotate rotate = Data<SAI_Rotate>(move[1]);
        piece.Rotate(rotate.times, rotate.rot);
        Pair<int, int> at = Data<SAI_Place>(move[2]).target;
        Assert.True(GameState.Instance.GetBoard(1).CheckPlace(piece, at.First, at.Second));
    }

    [Fact]
    public void RegionPlannerFillsItsRegionWithThePieceTurnedAndForgetsEarlierBoards()
    {
        Planner(AIDifficulty.Easy);
        SAIP_FillRegionsFirst planner = GameObject.Find("P2 Controller").AddComponent<SAIP_FillRegionsFirst>();
        BoardRep board = GameState.Instance.GetBoard(1);
        // Because 3 and 8 share no factor, 3x mod 8 gives a different row for each x (for example
        // x 6 gives 2 and x 7 gives 5).
        for (int x = 0; x < 8; x++)
            for (int y = 0; y < 8; y++)
                board.Set(x, y, y == 3 * x % 8 ? 0 : 1);     // one open cell in each row and column
        // A region that takes _3_Corner ((0,0) (1,0) (0,1)) turned once: (0,0) (1,0) (1,1).
        board.Set(6, 0, 0);
        board.Set(7, 0, 0);
        board.Set(7, 1, 0);
        GiveTray(0, PieceKind._3_Corner);
        int placed = 0;
        EventSystem.Connect(Game.GameSession, GameEvents.Board.BlockPlaced, e => placed++);

        planner.Step();
        // Open cells before the step: 8 singles plus the 3 set above make 11. Filling the
        // three-cell region leaves 8.
        Assert.Equal(8, board.Find(new List<int> { 0 }).Count);    // the region is filled
        // No region is left that the piece fits; the one just filled is not kept.
        planner.Step();
        // This local counter shadows the placed field. Its count of 1 shows that the second step
        // placed nothing.
        Assert.Equal(1, placed);
    }

    [Fact]
    public void PeekAllReadsEveryCellOfAnEightColumnTray()
    {
        // The tray is built inactive so that GridVisual is set before Unity runs the component's
        // Awake, which waits until the object is activated.
        GameObject tray = new GameObject("Tray"), slots = new GameObject("Slots");
        for (int i = 0; i < 8; i++)
            new GameObject("Slot").AddComponent<SelectionItem>().transform.SetParent(slots.transform);
        tray.SetActive(false);
        tray.AddComponent<SelectionGridLogic>().GridVisual = slots;
        tray.SetActive(true);
        // All eight slots are read, and each is still unassigned.
        Assert.Equal(Enumerable.Repeat(PieceKind._INVALID_UNASSIGNED, 8), SelectionGridLogic.Instance.PeekAll());
    }
}
