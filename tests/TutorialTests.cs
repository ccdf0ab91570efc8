using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class TutorialTests
{
    static void AtStep(int step)
    {
        Assert.Equal(step, TutorialLogic.Step);
        Assert.Contains("slide Step" + step + "\n", View.Text().Replace("\r", ""));
    }

    [Fact]
    public void StepsFollowThePlayersInputAndSwallowWhatTheyFilter()
    {
        TutorialLogic.Step = 0;
        StartProgramTests.Boot();
        StartProgramTests.Run("wait 70", "press Submit", "wait 60");
        MenuStackSystem menu = StackMenuGlobalRegistry.GetMenuStack("Main");
        while (menu.Peek().GetSelected().Label != "Tutorial")
            StartProgramTests.Run("tap Vertical -1");
        StartProgramTests.Run("press Submit", "seconds 3");
        AtStep(1);

        // Steps 1 to 3 take Select; 4 waits for a block picked from the tray; 5 takes Select.
        StartProgramTests.Run("press kSelect", "wait 40", "press kSelect", "wait 40", "press kSelect", "wait 40");
        AtStep(4);
        StartProgramTests.Run("press kSelect", "wait 60", "press kSelect", "wait 40");
        AtStep(6);
        // A turn and a move.
        StartProgramTests.Run("press kRotateC", "wait 8", "tap kHorizontal -1", "wait 40");
        AtStep(7);

        // Step 7 swallows Drop: the block stays in hand until it is placed.
        PlayerController player = PlayerManager.Instance.GetPlayerData(0).Controller;
        StartProgramTests.Run("press kDrop", "wait 10");
        Assert.True(player.PlacingCursor.HasSelection());
        StartProgramTests.Run("press kSelect", "wait 60");
        Assert.False(player.PlacingCursor.HasSelection());
        AtStep(9);
    }

    [Fact]
    public void ScriptedOpponentAttackAtStep20AndHintSlide23AfterFourPlacements()
    {
        TutorialLogic.Step = 0;
        StartProgramTests.Boot();
        string root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "Game.sln")))
            root = Path.GetDirectoryName(root);
        IEnumerator<string> script = File.ReadLines(Path.Combine(root, "host/scripts/tutorial.txt")).GetEnumerator();
        while (script.MoveNext() && !script.Current.Contains("# step 20"))
            Script.Execute(script.Current);
        AtStep(20);
        Assert.NotEmpty(GameState.Instance.GetBoard(0).Find(new List<int> { -1 }));

        // Step 22 counts every placement, plain ones too: after four (the AI's reward counts),
        // before the meter is full, a Select shows slide 23 and the next goes back.
        while (script.MoveNext() && !script.Current.Contains("# step 23"))
            Script.Execute(script.Current);
        AtStep(23);
        Assert.True(PlayerManager.Instance.GetPlayerData(0).Meter.Power < 8);
        StartProgramTests.Run("press kSelect", "wait 20");
        AtStep(22);
    }

    [Fact]
    public void PracticeRoundTimerGainsTimeForEachLineThePlayerClears()
    {
        MatchTests.GameScene();
        GameModeManager.Instance.Mode = GameModeManager.GameMode.TutorialPractice;
        SceneManager.LoadScene(Scenes.GameScene);
        Engine.Frame();
        Engine.Frame();
        Text time = GameObject.Find("HUD/Practice Timer/Practice Time").GetComponent<Text>();
        Assert.Equal("30", time.text);

        // Player 1 fills and clears row 0 with two bars; player 2's lines add nothing.
        PieceRep bar = UnityEngine.Object.FindObjectOfType<PieceSpawner>().GeneratePiece(PieceKind._4_Straight).GetComponent<PieceRep>();
        for (int p = 0; p < 2; p++)
        {
            GameState.Instance.GetBoard(p).Place(bar, 1, 0, true, false);
            GameState.Instance.GetBoard(p).Place(bar, 5, 0, true, false);
        }
        Engine.Frame();
        Assert.Equal("31", time.text);
        MatchTests.ClearWorld();
    }
}
