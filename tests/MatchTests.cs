using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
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
        foreach (string line in script.Take(rematch))
            Script.Execute(line);

        Assert.Equal("Results", StackMenuGlobalRegistry.GetMenuStack("Game").Peek().MenuName);
        Assert.Equal("Player 1 Wins!", GameObject.Find("Winner").GetComponent<Text>().text);
        Assert.Equal(1, ScoreManager.Instance.CurrentMatch.Lines[0]);
        // Player 2 is down to the inner 5x5 after its third tray.
        Assert.Equal(64 - 25, GameState.Instance.GetBoard(1).Find(new List<int> { -2 }).Count);

        foreach (string line in script.Skip(rematch))
            Script.Execute(line);
        Assert.Null(StackMenuGlobalRegistry.GetMenuStack("Game").Peek());
        Assert.Empty(GameState.Instance.GetBoard(1).Find(new List<int> { -2, -1, 1, 2 }));
        Assert.Equal(errors, Debug.ErrorCount);
    }
}
