/*
 * Drives the engine from text. Run reads lines until the input ends or the engine starts quitting,
 * and Execute turns each line into one command: it sets buttons or axes, advances frames, clicks a
 * button, seeds piece draws or prints. Every frame advance here goes through Frames, which paces
 * frames to the wall clock when realtime is on.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>Runs a script of input and frame commands, one a line; '#' starts a comment.</summary>
public static class Script
{
    public static void Run(TextReader reader)
    {
        string line;
        while (!Engine.Quitting && (line = reader.ReadLine()) != null)
            Execute(line);
        if (Engine.Quitting)
            Console.WriteLine("[Application.Quit]");
    }

    public static void Execute(string line)
    {
        // Text after the first '#' is dropped and runs of spaces collapse, so "press Jump  # go"
        // gives the words "press" and "Jump".
        string[] words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        switch (words[0])
        {
            case "wait":
                Frames(int.Parse(words[1]));
                break;
            case "seconds":
                // Seconds round up to whole frames: 0.5 seconds with a step of 0.2 gives
                // Ceiling(2.5), which is 3 frames.
                Frames((int)Math.Ceiling(Number(words[1]) / Engine.Step));
                break;
            case "press":
                Input.SetButton(words[1], true);
                // The button is held for one frame, then released, and a second frame runs so that
                // components see the release before the next command.
                Frames(1);
                Input.SetButton(words[1], false);
                Frames(1);
                break;
            case "hold":
                Input.SetButton(words[1], true);
                break;
            case "release":
                Input.SetButton(words[1], false);
                break;
            case "axis":
                Input.SetAxis(words[1], Number(words[2]));
                break;
            case "tap":
                // As with press, the axis is set for one frame and reset to zero for the next.
                Input.SetAxis(words[1], Number(words[2]));
                Frames(1);
                Input.SetAxis(words[1], 0f);
                Frames(1);
                break;
            case "show":
                Console.Write(View.Text());
                break;
            case "click":
                // A UI button by its object path (GameObject.Find), as a mouse click on it.
                GameObject.Find(string.Join(" ", words.Skip(1))).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                Frames(1);
                break;
            case "realtime":
                realtime = words[1] == "on";
                break;
            case "seed":
                // Seeds the game's piece draws (GameState.SetSeed), for a repeatable match.
                GameState.Instance.SetSeed(ulong.Parse(words[1]));
                break;
            case "echo":
                Console.WriteLine(string.Join(" ", words.Skip(1)));
                break;
            default:
                throw new ArgumentException("Unknown script command: " + words[0]);
        }
    }

    // Online, the relay answers in real time: frames then keep to the clock.
    static bool realtime;
    static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();

    public static void Frames(int count)
    {
        for (int i = 0; i < count && !Engine.Quitting; i++)
        {
            // The deadline is taken before the frame runs, so the frame's own work counts toward
            // the step, and realtime only sleeps for what remains of it.
            double due = clock.Elapsed.TotalSeconds + Engine.Step;
            Engine.Frame();
            while (realtime && clock.Elapsed.TotalSeconds < due)
                System.Threading.Thread.Sleep(1);
        }
    }

    /// <summary>
    /// Invariant culture keeps "0.5" parsing the same whatever the machine's locale.
    /// </summary>
    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
}
