// The game's start outside Unity: it does the engine's part and no more. It registers the two
// scenes the game loads by name, loads "startScene" and runs frames in real time; typed lines are
// the player's clicks, buttons, keys, axes and pads, and once a second it prints what the screen
// shows. The game's own Debug.Log lines print as they come.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
    private const string Usage = "click start|credits|restart, button NAME, key CODE, axis NAME VALUE, pads [NAME...], quit";

    /// <summary>Joystick slots seen so far: as in Unity, an unplugged pad leaves its slot, named "".</summary>
    private static int padSlots;

    private static int Main()
    {
        StandIn.RegisterScene("startScene", Scenes.BuildStart);
        StandIn.RegisterScene("CrowdImplementation", Scenes.BuildClub);
        SceneManager.LoadScene("startScene");

        var lines = new ConcurrentQueue<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Enqueue(line);
            lines.Enqueue(null);
        }) { IsBackground = true }.Start();

        Console.WriteLine("Club night. Type: " + Usage);
        var clock = Stopwatch.StartNew();
        double last = 0, nextStatus = 1;
        while (true)
        {
            while (lines.TryDequeue(out var line))
            {
                if (Console.IsInputRedirected && line != null) Console.WriteLine("> " + line);
                if (line == null || line.Trim() == "quit") return 0;
                Handle(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            }
            double now = clock.Elapsed.TotalSeconds;
            StandIn.Frame((float)Math.Min(now - last, 0.1));
            last = now;
            if (now >= nextStatus)
            {
                nextStatus += 1;
                PrintStatus();
            }
            Thread.Sleep(Math.Max(0, (int)((now + 1 / 30.0 - clock.Elapsed.TotalSeconds) * 1000)));
        }
    }

    private static void Handle(string[] words)
    {
        string command = words.Length > 0 ? words[0] : "";
        if (command == "click" && words.Length == 2 && Click(words[1])) return;
        if (command == "button" && words.Length == 2)
        {
            StandIn.PressButton(words[1]);
            return;
        }
        if (command == "key" && words.Length == 2 && Enum.TryParse(words[1], true, out KeyCode key) && Enum.IsDefined(key))
        {
            StandIn.PressKey(key);
            return;
        }
        if (command == "axis" && words.Length == 3 && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
        {
            StandIn.SetAxis(words[1], value);
            return;
        }
        if (command == "pads")
        {
            padSlots = Math.Max(padSlots, words.Length - 1);
            StandIn.SetJoystickNames(Enumerable.Range(1, padSlots).Select(i => i < words.Length ? words[i] : "").ToArray());
            return;
        }
        Console.WriteLine($"Can't read \"{string.Join(" ", words)}\"; type {Usage}.");
    }

    /// <summary>Presses a page button, if its page is on screen.</summary>
    private static bool Click(string button)
    {
        var landing = Scenes.Landing;
        var ending = Scenes.Ending;
        if (button == "start" && landing && landing.gameObject.activeInHierarchy) landing.StartGame();
        else if (button == "credits" && landing && landing.gameObject.activeInHierarchy) landing.ToggleCredits();
        else if (button == "restart" && ending && ending.gameObject.activeInHierarchy) ending.StartGame();
        else if (button == "start" || button == "credits" || button == "restart") Console.WriteLine($"No {button} button on screen.");
        else return false;
        return true;
    }

    private static void PrintStatus()
    {
        Scenes.Shown.RemoveAll(s => s.go == null);
        var on = Scenes.Shown.Where(s => s.go.activeInHierarchy)
            .Select(s => s.value == null ? s.label : s.value() is string value ? s.label + " " + value : null).Where(s => s != null);
        Console.WriteLine($"[{Time.time:F0}s] " + string.Join(" | ", on));
    }
}
