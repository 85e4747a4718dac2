using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using FairyGUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The start: Unity's part for the game's scripts. It builds the scenes, runs the frame loop and reads typed
// commands, one a line, from standard input (see README). Its setting: --prefs FILE, where PlayerPrefs are kept.
public static class Program
{
    /// <summary>
    /// Startup takes one setting: --prefs FILE picks where PlayerPrefs are kept. Without it they go
    /// to playerprefs.json, a path relative to the working directory.
    /// </summary>
    public static void Main(string[] args)
    {
        int prefs = Array.IndexOf(args, "--prefs");
        // --prefs must be followed by a path. As the last argument, args[prefs + 1] is out of
        // range and startup throws.
        PlayerPrefs.path = prefs >= 0 ? args[prefs + 1] : "playerprefs.json";
        Play(Console.In, Console.Out);
    }

    // Boots the game and plays the commands until they end or the game quits.
    public static void Play(TextReader input, TextWriter output)
    {
        Host.output = output;
        Scenes.Register();
        SceneManager.LoadScene("Boot");
        Run(input, output);
    }

    // Plays the commands until they end or the game quits.
    public static void Run(TextReader input, TextWriter output)
    {
        string line;
        // Quit is checked before each read, so no line after a quit command is consumed.
        while (!Host.quit && (line = input.ReadLine()) != null)
        {
            // Blank lines, and lines whose first word starts with #, are skipped and not echoed.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length > 0 && !words[0].StartsWith("#"))
            {
                // The trimmed command is echoed before it runs, so its effects print under it.
                output.WriteLine("> " + line.Trim());
                Command(words, output);
            }
        }
    }

    static void Command(string[] c, TextWriter output)
    {
        // Arguments are positional and unchecked. A missing one throws IndexOutOfRangeException,
        // and a bad number throws FormatException.
        switch (c[0])
        {
            case "wait":
                Host.Run(Number(c[1]));
                break;
            case "click":
                Click(c[1], output);
                Host.Frame();
                break;
            case "swipe":
                // The press and the release each get a frame of their own so the game sees them as
                // separate down and up events. For example, "swipe -100 0.5" presses at x 360,
                // drags to x 260, holds for half a second, then lets go.
                Input.mousePosition = new Vector3(360, 640, 0);
                Input.touch = true;
                Host.Frame();
                Input.mousePosition = new Vector3(360 + Number(c[1]), 640, 0);
                Host.Run(Number(c[2]));
                Input.touch = false;
                Host.Frame();
                break;
            case "key":
                // Keys are KeyCode names joined by +, matched case-insensitively. An unknown name
                // throws before any key is pressed.
                foreach (string key in c[1].Split('+'))
                {
                    Input.keys.Add(Enum.Parse<KeyCode>(key, true));
                }
                Host.Run(Number(c[2]));
                Input.keys.Clear();
                Host.Frame();
                break;
            case "scene":
                SceneManager.LoadScene(c[1]);
                break;
            case "show":
                Show(output);
                break;
            case "quit":
                Host.quit = true;
                break;
            default:
                output.WriteLine("commands: wait SECONDS, click NAME, swipe DX SECONDS, key KEYS SECONDS, scene NAME, show, quit");
                break;
        }
    }

    static float Number(string number)
    {
        // Invariant culture makes "0.5" parse the same whatever the machine's locale.
        return float.Parse(number, CultureInfo.InvariantCulture);
    }

    // A tap on the shown UI object of that name, or on a UGUI button.
    static void Click(string name, TextWriter output)
    {
        // A shown UI object wins over a GameObject of the same name.
        GObject shown = UIPanel.FindShown(name);
        GameObject go = GameObject.Find(name);
        if (shown != null)
        {
            shown.onClick.Call();
        }
        else if (go != null && go.GetComponent<Button>() != null)
        {
            go.GetComponent<Button>().onClick.Invoke();
        }
        else
        {
            output.WriteLine("nothing shown is named " + name);
        }
    }

    // The screen: the shown panels, the roles with their animation, UGUI texts, and what the camera does.
    static void Show(TextWriter output)
    {
        foreach (UIPanel panel in UIPanel.ShownPanels())
        {
            panel.Print(output);
        }
        foreach (GameObject go in Host.objects)
        {
            Animator animator = go.GetComponent<Animator>();
            // Only active objects carrying both an Animator and a Rigidbody count as roles.
            if (!go.activeInHierarchy || animator == null || go.GetComponent<Rigidbody>() == null)
            {
                continue;
            }
            // The checks run in this order, so an object with several controllers is named by the
            // first that matches.
            string role = go.GetComponent<MainRoleController>() ? "player" : go.GetComponent<NpcScript>() ? "npc" : go.GetComponent<RoleController>() ? "runner" : "role";
            // TrimEnd drops the trailing space when the animator state is empty.
            output.WriteLine((role + " " + go.name + " at " + go.transform.position + " " + animator.state).TrimEnd());
        }
        foreach (GameObject go in Host.objects)
        {
            if (go.activeInHierarchy && go.GetComponent<Text>() != null)
            {
                output.WriteLine("text " + go.name + ": \"" + go.GetComponent<Text>().text + "\"");
            }
        }
        CameraManager camera = UnityEngine.Object.FindObjectOfType<CameraManager>();
        if (camera != null)
        {
            // These private fields are read by reflection. If one is renamed, GetField returns
            // null and show throws.
            GameObject follows = (GameObject)Field(camera, "m_FollowObject");
            // Orbiting takes precedence over following.
            string does = (bool)Field(camera, "m_CameraIsRotate") ? "orbits " : (bool)Field(camera, "m_IsCanFollow") ? "follows " : "rests";
            // A missing follow target converts to false, so only the verb is printed.
            output.WriteLine("camera " + does + (follows ? follows.name : ""));
        }
    }

    static object Field(object obj, string name)
    {
        return obj.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(obj);
    }
}
