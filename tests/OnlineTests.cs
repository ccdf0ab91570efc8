using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using SocketIO;
using UnityEngine;
using Xunit;

public class OnlineTests
{
    [Fact]
    public void Scratch()
    {
        string root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "Game.sln")))
            root = Path.GetDirectoryName(root);
        ProcessStartInfo psi = new ProcessStartInfo("node", "server.js 0") { WorkingDirectory = Path.Combine(root, "stubs/relay"), RedirectStandardOutput = true };
        using Process relay = Process.Start(psi);
        string line = relay.StandardOutput.ReadLine();
        string url = line.Substring(line.IndexOf("http"));
        new Thread(() => { string l; while ((l = relay.StandardOutput.ReadLine()) != null) Console.WriteLine("relay: " + l); }).Start();
        try
        {
            GameObject go = new GameObject("net");
            SocketInterface si = go.AddComponent<SocketInterface>();
            si.domain = url; si.DANGEROUS_Reinit();
            bool connected = false;
            string got = null;
            Engine.Frame();
            SocketInterface.On("connect", e => { connected = true; SocketInterface.Emit("client-command", new JSONObject("{\"message-type\":\"newClientConnect\"}")); });
            SocketInterface.On("client-command-verified", e => got = e.data.ToString());
            for (int i = 0; i < 300 && got == null; i++) { Engine.Frame(); Thread.Sleep(10); }
            Console.WriteLine(got + " " + SocketInterface.SocketID + " " + SocketInterface.IsConnected);
            Assert.True(connected);
            Assert.NotNull(got);
        }
        finally { relay.Kill(); }
    }
}
