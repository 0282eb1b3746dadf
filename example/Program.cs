// The example player: does the engine's part for the game's scripts. It loads the scenes that
// Scenes builds, runs the frame loop and takes the player's commands, one a line.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Player
{
    /// <summary>
    /// Reads one command per line until input ends or Engine.QuitRequested is set. The flag is
    /// checked before each read, so nothing more is read once it is set. Replies already end their
    /// own lines, so Write adds no newline.
    /// </summary>
    public static void Main()
    {
        Start();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Console.Write(Run(line));
        }
    }

    /// <summary>Starts anew, as a new run of the program, at the main menu.</summary>
    public static void Start()
    {
        // Reset kills whatever the last run left. RegisterScene replaces an entry with the same
        // name, so calling Register again is harmless.
        Engine.Reset();
        Scenes.Register();
        SceneManager.LoadScene("MainMenu");
        // Frame's last step loads a pending scene, so the menu is built and awake once this
        // returns. Its scripts' Start runs on the next frame.
        Engine.Frame();
    }

    /// <summary>Runs one command and at least one frame; returns what the player prints.</summary>
    public static string Run(string line)
    {
        // Splitting drops empty entries, so extra spaces are ignored. A blank line gives no words,
        // which the null case answers with an empty reply and no frame.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case null:
                return "";
            case "look":
                // The frame runs first so that due Start calls, destruction and scene loading have
                // finished before the listing.
                Engine.Frame();
                return Look();
            case "wait":
                // A missing second word gives null, which TryParse rejects, so a bare wait gets
                // the message. The invariant culture keeps the decimal point a dot.
                if (!float.TryParse(words.ElementAtOrDefault(1), NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                {
                    return "wait takes a number of seconds\n";
                }
                // The frame count is seconds / Step, rounded to even on a tie and never below one.
                // For example, wait 0.5 runs 30 frames, and wait 0 or a negative number runs 1.
                for (int i = 0; i < Math.Max(1, Math.Round(seconds / Engine.Step)); i++)
                {
                    Engine.Frame();
                }
                return "";
            case "quit":
                Application.Quit();
                return "";
        }
        string reply = "";
        // Other commands act inside the frame, after Start and before Update, and the closure
        // carries Act's reply out. An unknown command still costs one frame.
        Engine.Frame(() => reply = Act(words[0], words.ElementAtOrDefault(1), words.ElementAtOrDefault(2)));
        return reply;
    }

    private static string Act(string command, string name, string argument)
    {
        switch (command)
        {
            case "click":
                // Only click passes its third word on as the match number. Slide, toggle and
                // choose use that word as their value and act on the first match.
                return Use<Button>(name, argument, b => b.Click());
            case "slide":
                return float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float value)
                    ? Use<Slider>(name, null, s => s.value = value) : "slide takes a value from 0 to 1\n";
            case "toggle":
                return argument == "on" || argument == "off"
                    ? Use<Toggle>(name, null, t => t.isOn = argument == "on") : "toggle takes on or off\n";
            case "choose":
                return int.TryParse(argument, out int index)
                    ? Use<TMP_Dropdown>(name, null, d => d.value = index) : "choose takes an option's number\n";
            case "key":
                if (!Enum.TryParse(name, true, out KeyCode key))
                {
                    return $"no key called {name}\n";
                }
                // The key stays in Engine.pressed until the end of this frame, so only this
                // frame's Update sees it.
                Engine.PressKey(key);
                return "";
            case "enter":
            case "leave":
                // Every MonoBehaviour on the named object gets the trigger message, with
                // Scenes.Visitor as the collider.
                return Use<Transform>(name, null, t => Engine.Send(t.gameObject, command == "enter" ? "OnTriggerEnter" : "OnTriggerExit", Scenes.Visitor));
            default:
                return $"unknown command: {command}\n";
        }
    }

    private static GameObject Find(string name, string nth)
    {
        // Matches are counted from 1 in hierarchy order, so click Play 2 picks the second active
        // Play. A missing or non-numeric number means 1, and 0 or less finds nothing.
        int n = int.TryParse(nth, out int parsed) ? parsed : 1;
        // Engine.Scene skips inactive and destroyed objects, so the buttons of a hidden panel
        // can't be found.
        return Engine.Scene().Where(go => go.name == name).ElementAtOrDefault(n - 1);
    }

    private static string Use<T>(string name, string nth, Action<T> act) where T : Component
    {
        GameObject go = Find(name, nth);
        if (go == null)
        {
            return $"no active object called {name}\n";
        }
        T component = go.GetComponent<T>();
        if (component == null)
        {
            return $"{name} has no {typeof(T).Name}\n";
        }
        act(component);
        return "";
    }

    /// <summary>What the screen shows: the active objects in hierarchy order, the screen and the mixer.</summary>
    private static string Look()
    {
        var text = new StringBuilder();
        foreach (GameObject go in Engine.Scene())
        {
            int depth = 0;
            // Depth is the number of ancestors, giving two spaces of indent per level.
            for (Transform t = go.transform.parent; t != null; t = t.parent)
            {
                depth++;
            }
            text.Append(' ', depth * 2).Append(go.name);
            if (go.GetComponent<TMP_Text>() is TMP_Text label)
            {
                text.Append($" \"{label.text}\"");
            }
            if (go.GetComponent<Button>() is Button button && !button.interactable)
            {
                text.Append(" (not clickable)");
            }
            if (go.GetComponent<Image>() is Image image)
            {
                text.Append($" [{image.sprite}]");
            }
            if (go.GetComponent<Slider>() is Slider slider)
            {
                text.Append(FormattableString.Invariant($" {slider.value:F2}"));
            }
            if (go.GetComponent<Toggle>() is Toggle toggle)
            {
                text.Append(toggle.isOn ? " [x]" : " [ ]");
            }
            if (go.GetComponent<TMP_Dropdown>() is TMP_Dropdown dropdown)
            {
                // ElementAtOrDefault keeps an out-of-range value from throwing.
                text.Append($" [{dropdown.options.ElementAtOrDefault(dropdown.value)}] of {string.Join(" | ", dropdown.options)}");
            }
            // Only game pieces show their world position. The implicit bool conversion treats a
            // missing component as false.
            if (go.GetComponent<EnemyHealth>() || go.GetComponent<Tower>() || go.GetComponent<Bullet>())
            {
                text.Append($" at {go.transform.position}");
            }
            text.AppendLine();
        }
        text.AppendLine($"Screen: {Screen.currentResolution}, {(Screen.fullScreen ? "fullscreen" : "windowed")}");
        foreach (var pair in Scenes.Mixer.values)
        {
            text.AppendLine(FormattableString.Invariant($"Mixer: {pair.Key} = {pair.Value:F1} dB"));
        }
        return text.ToString();
    }
}
