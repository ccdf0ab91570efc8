using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

public class OnlineTests : IDisposable
{
    public void Dispose()
    {
        MatchTests.ClearWorld();
    }

    /// <summary>
    /// The relay stand-in on a free loopback port; side B is a second start program playing
    /// host/scripts/online-b.txt, side A plays online-a.txt in here, then leaves for a local match.
    /// </summary>
    [Fact]
    public void TwoProgramsMeetInTheLobbyAndPlayerOnesPieceShowsOnTheOtherSidesPlayerTwo()
    {
        MatchTests.ClearWorld();
        int errors = UnityEngine.Debug.ErrorCount;
        string root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "Game.sln")))
            root = Path.GetDirectoryName(root);

        using Process relay = Process.Start(new ProcessStartInfo("node", "server.js 0")
        {
            WorkingDirectory = Path.Combine(root, "stubs/relay"),
            RedirectStandardOutput = true,
            RedirectStandardError = true
        });
        Process sideB = null;
        StringBuilder bOut = new StringBuilder();
        try
        {
            string listening = relay.StandardOutput.ReadLine();
            string url = listening.Substring(listening.IndexOf("http"));
            Environment.SetEnvironmentVariable("GAME_RELAY", url);
            ProcessStartInfo b = new ProcessStartInfo("dotnet", "Host.dll " + Path.Combine(root, "host/scripts/online-b.txt"))
            {
                WorkingDirectory = AppContext.BaseDirectory,
                RedirectStandardOutput = true
            };
            b.Environment["GAME_RELAY"] = url;
            sideB = Process.Start(b);
            sideB.OutputDataReceived += (s, e) => { lock (bOut) bOut.AppendLine(e.Data); };
            sideB.BeginOutputReadLine();

            StartProgramTests.Boot();
            string[] script = File.ReadAllLines(Path.Combine(root, "host/scripts/online-a.txt"));
            int pick = Array.FindIndex(script, l => l.StartsWith("click"));
            foreach (string line in script.Take(pick))
                Script.Execute(line);
            // B's program may take longer to start here than side by side: wait till the list shows it.
            for (int i = 0; i < 20 && GameObject.Find("Online Menu/Online List/Viewport/Content/Player(Clone)") == null; i++)
                Script.Execute("seconds 1");

            NetBroker broker = NetBroker.Instance;
            Assert.NotNull(broker.ClientID);
            Assert.Equal(2, broker.PlayersOnline);
            string other = Assert.Single(broker.ConnectedIDs);
            Assert.NotEqual(broker.ClientID, other);

            int leave = Array.FindIndex(script, l => l.Contains("Pause, Main Menu"));
            foreach (string line in script.Take(leave).Skip(pick))
                Script.Execute(line);
            Assert.Equal(Scenes.OnlineGame, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.Equal((ulong)broker.SessionStartSeed, GameState.Instance.GetSeed());
            // Both sides placed with the placing cursor moved, and A attacked with the attack cursor moved.
            string placed = GameState.Instance.GetBoard(0).Region.ToText();
            string attacked = GameState.Instance.GetBoard(1).Region.ToText();
            Assert.Contains("1", placed);
            Assert.Contains("-1", attacked);

            Assert.True(sideB.WaitForExit(30000));
            sideB.WaitForExit();
            string bLog = bOut.ToString();
            Assert.Contains("Session [1] joined at [" + broker.SessionStartSeed + "]", bLog);
            // B's last view ends with its boards: player 2 the same cells as A's player 1 board,
            // player 1 the same cells as A's player 2 board.
            Func<string, string> bBoard = name => string.Join("\n", bLog.Substring(bLog.LastIndexOf(name)).Replace("\r", "").Split('\n').Skip(1).Take(8)).Trim();
            Assert.Equal(placed.Replace("\r", "").Trim(), bBoard("board p2"));
            Assert.Equal(attacked.Replace("\r", "").Trim(), bBoard("board p1"));

            // A pauses, goes to the main menu and, with the relay gone, plays a local match offline.
            relay.Kill(true);
            foreach (string line in script.Skip(leave))
                Script.Execute(line);
            Assert.Equal(Scenes.GameScene, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.Contains("1", GameState.Instance.GetBoard(0).Region.ToText());
            Assert.Equal(errors, UnityEngine.Debug.ErrorCount);
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_RELAY", null);
            Script.Execute("realtime off");
            if (sideB != null && !sideB.HasExited)
                sideB.Kill(true);
            relay.Kill(true);
            sideB?.Dispose();
        }
    }
}
