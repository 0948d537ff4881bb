// The engine's part for the example: plays the level from commands typed on standard input, one a
// line, and prints the texts that the screen shows after each command that runs frames.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Thirty frames a second; Wait rounds to whole frames, so wait 0.5 runs 15 frames and wait
    /// 0.01 runs none.
    /// </summary>
    public const float FrameTime = 1f / 30f;

    public static void Main()
    {
        LevelController level = Level.Build();
        // One frame runs first so each script's Start and Update have run before the first screen
        // is printed.
        EngineHost.Frame(FrameTime);
        PrintScreen();
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            // Runs of spaces are dropped, so blank lines are skipped and extra spaces do no harm.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            try
            {
                Run(level, words);
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("can't read: " + line);
            }
        }
    }

    static void Run(LevelController level, string[] words)
    {
        // Joins the remaining words with single spaces, so "point Papa Bear" finds the object
        // named Papa Bear.
        string rest = string.Join(" ", words.Skip(1));
        switch (words[0])
        {
            // Cases that break run frames and then print the screen; cases that return only change
            // state or print their own lines.
            case "wait":
                Wait(Number(words[1]));
                break;
            case "mouse":
                Input.SetMousePosition(new Vector3(Number(words[1]), Number(words[2])));
                return;
            case "point":
                GameObject o = GameObject.Find(rest);
                if (o == null)
                    Console.WriteLine("no object named " + rest);
                else
                    Input.SetMousePosition(Camera.main.WorldToScreenPoint(o.transform.position));
                return;
            case "press":
            case "release":
            case "click":
                if (words[1] != "Fire1" && words[1] != "Fire2")
                {
                    Console.WriteLine("no button named " + words[1]);
                    return;
                }
                if (words[0] != "click")
                {
                    // Only sets the held state; the Down shows up in the next frame that runs.
                    Input.SetButton(words[1], words[0] == "press");
                    return;
                }
                Click(words[1]);
                break;
            case "key":
                // "key shift tab" taps Tab with shift held; the key is always the last word,
                // parsed ignoring case.
                bool shift = words[1] == "shift";
                if (!Enum.TryParse(words.Last(), true, out KeyCode key))
                {
                    Console.WriteLine("no key named " + words.Last());
                    return;
                }
                Tap(key, shift);
                break;
            case "axis":
                Input.SetAxis(words[1], Number(words[2]));
                return;
            case "look":
                foreach (GameObject g in EngineHost.objects)
                {
                    Renderer r = g.GetComponent<Renderer>();
                    Console.WriteLine(g.name + (g.activeSelf ? " active" : " inactive") + " at " + g.transform.position
                        + " scale " + g.transform.localScale + (r == null ? "" : r.enabled ? " shown" : " hidden"));
                }
                return;
            case "quit":
                level.QuitApplication();
                return;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                return;
        }
        PrintScreen();
    }

    public static void Wait(float seconds)
    {
        for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--)
            EngineHost.Frame(FrameTime);
    }

    /// <summary>Press, one frame, release.</summary>
    public static void Click(string button)
    {
        Input.SetButton(button, true);
        EngineHost.Frame(FrameTime);
        // Released after the frame, so GetButton and GetButtonDown are both true during that one
        // frame.
        Input.SetButton(button, false);
    }

    /// <summary>Taps the key for one frame, with shift held for that frame or not.</summary>
    public static void Tap(KeyCode key, bool shift)
    {
        // Shift goes down first so scripts see it held in the same frame as the key.
        Input.SetKey(KeyCode.LeftShift, shift);
        Input.SetKey(key, true);
        EngineHost.Frame(FrameTime);
        Input.SetKey(key, false);
        Input.SetKey(KeyCode.LeftShift, false);
    }

    /// <summary>
    /// InvariantCulture, so "0.5" parses the same in every locale.
    /// </summary>
    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    /// <summary>Each enabled Text on an active object with some alpha, as "Name: text".</summary>
    public static void PrintScreen()
    {
        foreach (GameObject o in EngineHost.objects)
        {
            Text t = o.GetComponent<Text>();
            // activeSelf checks only the object's own flag; text that is empty or faded to alpha 0
            // is left out.
            if (o.activeSelf && t != null && t.enabled && t.color.a > 0 && t.text != "")
                Console.WriteLine(o.name + ": " + t.text.Replace("\n", "\n    "));
        }
        Console.WriteLine();
    }
}
