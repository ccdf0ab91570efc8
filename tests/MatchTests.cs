using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MatchTests : IDisposable
{
    public void Dispose()
    {
        ClearWorld();
    }

    /// <summary>Destroys every live object (kept-across-loads ones too), for a test of its own.</summary>
    public static void ClearWorld()
    {
        foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>().Where(g => g.transform.parent == null))
            UnityEngine.Object.Destroy(go);
        Engine.Frame();
    }

    [Fact]
    public void PlayerOneClearsALineAttacksAndWinsOnPlayerTwosThirdLostTray()
    {
        ClearWorld();
        int errors = Debug.ErrorCount;
        string root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "Game.sln")))
            root = Path.GetDirectoryName(root);
        string[] script = File.ReadAllLines(Path.Combine(root, "host/scripts/match.txt"));

        // The whole script, from the splash.
        StartProgramTests.Boot();
        int rematch = Array.FindIndex(script, l => l.Contains("# Rematch"));
        StringBuilder shown = new StringBuilder();
        foreach (string line in script.Take(rematch))
        {
            Script.Execute(line);
            if (line.StartsWith("show"))
                shown.Append(View.Text());
        }
        // What show printed as it happened: the music intro Start began, the place sound after a
        // plain placement, the multi-clear text and the clear sound after the line clear, the
        // round, the attacks' mark and destroy sounds.
        Assert.Contains("last GameIntroMusic GameIntroClip", shown.ToString());
        Assert.Contains("text p1 Multiclear: 1", shown.ToString());
        Assert.Contains("text Round: Bittorio: Round 1", shown.ToString());
        Assert.Contains("last SFX RandomPlacePieceClip", shown.ToString());
        Assert.Contains("last SFX RandomSingleClearLineClip", shown.ToString());
        Assert.Contains("last SFX AttackTargetClip", shown.ToString());
        Assert.Contains("last SFX AttackDestroyClip", shown.ToString());

        Assert.Equal("Results", StackMenuGlobalRegistry.GetMenuStack("Game").Peek().MenuName);
        Assert.Equal("Player 1 Wins!", GameObject.Find("Winner").GetComponent<Text>().text);
        // The winner's total: 50900 for the line and the attacks, then the time bonus (10 a second
        // under 600 s) and 5000 for the round.
        int bonus = (int)((600f - ScoreManager.Instance.GetRoundTime()) * 10) + 5000;
        Assert.Equal(50900 + bonus + " pts", GameObject.Find("Results/P1 Points").GetComponent<Text>().text);
        Assert.Equal(1, ScoreManager.Instance.CurrentMatch.Lines[0]);
        // Player 2 is down to the inner 5x5 after its third tray.
        Assert.Equal(64 - 25, GameState.Instance.GetBoard(1).Find(new List<int> { -2 }).Count);

        foreach (string line in script.Skip(rematch))
            Script.Execute(line);
        Assert.Null(StackMenuGlobalRegistry.GetMenuStack("Game").Peek());
        Assert.Empty(GameState.Instance.GetBoard(1).Find(new List<int> { -2, -1, 1, 2 }));
        Assert.Equal(errors, Debug.ErrorCount);
    }

    /// <summary>The game scene, built and started, before its countdown ends.</summary>
    public static void GameScene()
    {
        ClearWorld();
        Scenes.Register();
        SceneManager.LoadScene(Scenes.GameScene);
        Engine.Frame();
        Engine.Frame();
    }

    [Fact]
    public void ClearingTheWholeBoardEarnsTheTechBonusAndEveryBonusBlinks()
    {
        GameScene();
        int fullClears = 0;
        EventSystem.Connect(Game.GameSession, GameEvents.Board.FullBoardClear, e => fullClears++);
        BoardRep board = GameState.Instance.GetBoard(0);
        PieceRep bar = UnityEngine.Object.FindObjectOfType<PieceSpawner>().GeneratePiece(PieceKind._4_Straight).GetComponent<PieceRep>();
        // Two bars fill row 0 of the empty board, and its clear leaves the board empty.
        Action fillRow = () =>
        {
            board.Place(bar, 1, 0, true, false);
            board.Place(bar, 5, 0, true, false);
        };
        fillRow();
        Assert.Equal(1, fullClears);

        // A second bonus comes while the first blinks, a third after both: that one blinks too.
        Text bonus = GameObject.Find("HUD/P1 Score").GetComponent<Score>().BonusText;
        StartProgramTests.Run("seconds 1");
        fillRow();
        StartProgramTests.Run("seconds 6");
        fillRow();
        StartProgramTests.Run("seconds 0.5");
        Assert.Equal(3, fullClears);
        Assert.True(bonus.enabled);
    }

    [Fact]
    public void ScoreSetOrAddedAtTheRoundsEndStaysThroughALaterAward()
    {
        GameScene();
        ScoreManager scores = ScoreManager.Instance;
        scores.EndRound(0, 0, 5000);
        scores.SetScore(1, 3000);
        scores.AddScore(0, 500);
        scores.AddScore(1, 500);
        StartProgramTests.Run("seconds 1");
        Assert.Equal((5500, 3500), (scores.GetTotalScore(0), scores.GetTotalScore(1)));
    }
}
