// The start program: does the game engine's part for the scripts in src/. It registers the scenes and
// prefabs they load by name (Scenes*.cs), runs the frame loop at a fixed step and takes its input from
// a script (README.md lists the commands).
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        Settings.Load(Path.Combine(AppContext.BaseDirectory, "settings.ini"));
        Scenes.Register();
        Engine.Boot(Scenes.StartScene, typeof(EventHandler).Assembly);
        Script.Run(args.Length > 0 ? File.OpenText(args[0]) : Console.In);
        return 0;
    }
}
