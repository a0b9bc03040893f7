// The host's part: registers the scenes, loads the first one, and runs typed commands.
// Console program and tests both drive it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Host
{
    /// <summary>Screen centre of a 1080x1920 portrait screen; y grows upward.</summary>
    static readonly Vector3 Centre = new Vector3(540, 960, 0);
    /// <summary>
    /// Static, so it outlives each Host: building a second Host in the same process, as tests do,
    /// skips Scenes.RegisterAll instead of registering every scene again.
    /// </summary>
    static bool registered;

    /// <summary>Extra lines for look (the play scene shows the map around the player); null or empty for none.</summary>
    public static Func<string> ExtraLook;

    /// <summary>
    /// Resets the engine, loads firstScene and runs one frame, so the scene's objects have started
    /// before the first command is run.
    /// </summary>
    public Host(string firstScene = "splash")
    {
        if (!registered)
        {
            Scenes.RegisterAll();
            registered = true;
        }
        EngineHost.Reset();
        EngineHost.LoadScene(firstScene);
        EngineHost.Frame();
    }

    /// <summary>Runs one command line and returns its output.</summary>
    public string Run(string commandLine)
    {
        // Splits at the first space only, so "click startButton" gives command "click" and
        // argument "startButton", and anything after the first word stays one argument; a blank
        // line gives command "" and reaches the default case.
        string[] parts = commandLine.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string command = parts.Length > 0 ? parts[0] : "";
        string arg = parts.Length > 1 ? parts[1].Trim() : "";
        // Parsed once for every command with the invariant culture, so "0.5" reads the same in any
        // locale; a negative or non-numeric argument leaves timed false, and "wait -1" gets the
        // usage text below.
        bool timed = float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) && seconds >= 0;
        if ((command == "wait" || command == "hold") && !timed)
            return command + " needs seconds, e.g. " + command + " 0.5";
        switch (command)
        {
            case "wait":
                EngineHost.Advance(seconds);
                return "";
            case "key":
                // Enum.TryParse is case-sensitive here, so "key Space" matches KeyCode.Space but
                // "key space" returns the list of names.
                if (!Enum.TryParse(arg, out KeyCode key))
                    return "unknown key: " + arg + " (" + string.Join(", ", Enum.GetNames<KeyCode>()) + ")";
                // Two frames follow the key press so the game can react to it before the command
                // returns.
                Input.HostKeyDown(key);
                Frames(2);
                return "";
            case "swipe":
                return Swipe(arg);
            case "tap":
                // A tap presses and releases at the screen centre, with two frames after each, so
                // the press and the release land in different frames.
                Input.HostMouse(true, Centre);
                Frames(2);
                Input.HostMouse(false, Centre);
                Frames(2);
                return "";
            case "hold":
                // The pointer stays down at the centre while time advances by the given seconds,
                // then it is released.
                Input.HostMouse(true, Centre);
                EngineHost.Advance(seconds);
                Input.HostMouse(false, Centre);
                Frames(2);
                return "";
            case "click":
                return Click(arg);
            case "buttons":
                // Only buttons that pass Clickable are listed, by object name, in the order
                // HostSceneObjects returns them.
                List<string> names = SceneObjects<Button>().Where(Clickable).Select(b => b.gameObject.name).ToList();
                return names.Count > 0 ? string.Join("\n", names) : "(no buttons can be clicked)";
            case "look":
                return Look();
            case "platform":
                if (!Enum.TryParse(arg, out RuntimePlatform platform))
                    return "unknown platform: " + arg + " (" + string.Join(", ", Enum.GetNames<RuntimePlatform>()) + ")";
                Application.HostPlatform = platform;
                return "";
            case "focus":
                if (arg != "on" && arg != "off")
                    return "focus on|off";
                EngineHost.ApplicationFocus(arg == "on");
                Frames(2);
                return "";
            case "quit":
                // Only answers; ending the command loop is left to the caller.
                return "bye";
            default:
                return "unknown command: " + commandLine + " (wait S, key NAME, swipe up|down|left|right, tap, hold S, click NAME, buttons, look, platform NAME, focus on|off, quit)";
        }
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            EngineHost.Frame();
    }

    /// <summary>A finger drag of 100 px from the centre over five frames (0.1 s).</summary>
    static string Swipe(string direction)
    {
        // Each step is 20 px, so five steps make the 100 px drag; "up" ends at (540, 1060).
        Vector3 step;
        switch (direction)
        {
            case "up": step = new Vector3(0, 20, 0); break;
            case "down": step = new Vector3(0, -20, 0); break;
            case "left": step = new Vector3(-20, 0, 0); break;
            case "right": step = new Vector3(20, 0, 0); break;
            default: return "swipe up|down|left|right";
        }
        Vector3 position = Centre;
        // The press lands in its own frame, then each of the five moves gets a frame, and the
        // release at the final position is followed by two frames.
        Input.HostMouse(true, position);
        EngineHost.Frame();
        for (int i = 0; i < 5; i++)
        {
            position += step;
            Input.HostMouse(true, position);
            EngineHost.Frame();
        }
        Input.HostMouse(false, position);
        Frames(2);
        return "";
    }

    static string Click(string name)
    {
        // Checks only the name and activeInHierarchy; whether the button is enabled and
        // interactable shows up in the result of HostClick below.
        Button button = SceneObjects<Button>().FirstOrDefault(b => b.gameObject.name == name && b.gameObject.activeInHierarchy);
        if (button == null)
            return "no active button named " + name;
        // The pointer target is set only for the click and cleared right after it, so later input
        // has no target left over.
        EventSystem.HostPointerTarget = button.gameObject;
        bool fired = button.HostClick();
        EventSystem.HostPointerTarget = null;
        if (!fired)
            return name + " cannot be clicked now (disabled or not interactable)";
        // Frames run only after a click that fired; a refused click returns at once.
        Frames(2);
        return "clicked " + name;
    }

    static bool Clickable(Button button)
    {
        return button.gameObject.activeInHierarchy && button.enabled && button.interactable;
    }

    static string Look()
    {
        // The first line always names the active scene; visible texts and the scene's extra lines
        // follow.
        List<string> lines = new List<string> { "scene: " + EngineHost.ActiveSceneName };
        foreach (Text text in SceneObjects<Text>())
        {
            // A text counts only when its object is active in the hierarchy, the component is
            // enabled and the string is not empty.
            if (text.gameObject.activeInHierarchy && text.enabled && !string.IsNullOrEmpty(text.text))
                lines.Add(text.text);
        }
        // A scene builder sets ExtraLook (the main scene sets LookMain); with it null, or
        // returning null or "", nothing is added.
        string extra = ExtraLook != null ? ExtraLook() : null;
        if (!string.IsNullOrEmpty(extra))
            lines.Add(extra);
        return string.Join("\n", lines);
    }

    static List<T> SceneObjects<T>() where T : UIBehaviour
    {
        return EventSystem.HostSceneObjects<T>();
    }
}
