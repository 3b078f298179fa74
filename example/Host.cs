/*
 * Drives the game from text commands. Start hooks application notices to an output callback,
 * registers the scene builders and loads the first scene. Command then splits each line into words
 * and dispatches on the first one. Click and Tap queue their action as the input of the next
 * Engine frame, and Aim maps a world point to screen space through the main camera. print is
 * shared: every message after Start goes to the callback given there.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The engine's part: registers the scene builders, loads the first scene and plays the typed
/// commands, each as the player's input to the running game.
/// </summary>
public static class Host
{
    /// <summary>
    /// Discards output until Start supplies a callback.
    /// </summary>
    static Action<string> print = _ => { };
    static bool hooked;

    public static void Start(int scene, Action<string> output = null)
    {
        print = output ?? (_ => { });
        // The application events are hooked only once, so calling Start again adds no duplicate
        // handlers. The handlers read print each time, so they follow the newest callback.
        if (!hooked)
        {
            hooked = true;
            Application.quitting += () => print("application quit");
            Application.urlOpened += url => print("open " + url);
        }
        Scenes.Register();
        // Plain assignment replaces any earlier handler, unlike the += hooks above.
        SceneManager.sceneLoaded = index => print("scene " + index + " loaded");
        Engine.LoadScene(scene);
    }

    /// <summary>Runs one command; false when the program should end.</summary>
    public static bool Command(string line)
    {
        // "wait  2" gives ["wait", "2"], since empty entries are dropped. A blank line does
        // nothing and keeps running.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return true;
        try
        {
            switch (w[0])
            {
                case "wait": Engine.Run(Number(w[1])); break;
                case "click": Click(w[1]); break;
                case "tap": Tap(Number(w[1]), Number(w[2])); break;
                case "aim": Aim(Number(w[1]), Number(w[2])); break;
                case "hold": Input.SetButton(w[1], true); break;
                case "release": Input.SetButton(w[1], false); break;
                case "press": Press(Enum.Parse<KeyCode>(w[1])); break;
                case "axis": Input.SetAxis(w[1], Number(w[2])); break;
                case "show": Show(); break;
                // The only command that returns false.
                case "quit": return false;
                default: print("unknown command: " + w[0]); break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
        {
            print("usage: wait S | click NAME | tap X Y | aim X Y | hold NAME | release NAME | press KEY | axis NAME V | show | quit");
        }
        return true;
    }

    /// <summary>
    /// Invariant culture, so "0.5" means one half under any locale.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>Presses the active button of that name in the next frame, before its updates.</summary>
    public static void Click(string name)
    {
        // Disabled or non-interactable buttons are skipped, and the last match wins when names
        // repeat. The click invokes onClick directly, without a pointer hit.
        Button button = Object.FindObjectsOfType<Button>().LastOrDefault(b => b.name == name && b.interactable && b.enabled);
        if (button == null)
        {
            print("no button " + name);
            return;
        }
        Engine.Frame(input: button.onClick.Invoke);
    }

    /// <summary>Clicks the mouse at a world point in the next frame, before its updates.</summary>
    public static void Tap(float x, float y)
    {
        // Aim runs first, so the mouse position matches the tapped point during that frame.
        Aim(x, y);
        Engine.Frame(input: () => Engine.Click(new Vector2(x, y)));
    }

    public static void Aim(float x, float y)
    {
        Camera cam = Camera.main;
        // Without a main camera, the world point is used as the screen point unchanged.
        Input.mousePosition = cam ? cam.WorldToScreenPoint(new Vector3(x, y, 0)) : new Vector3(x, y, 0);
    }

    public static void Press(KeyCode key)
    {
        Input.PressKey(key);
        Engine.Frame();
    }

    public static void Show()
    {
        foreach (Text text in Object.FindObjectsOfType<Text>())
        {
            print(text.name + ": " + text.text);
        }
        // Lists only root objects, positions to one decimal, e.g. "Stack (0.0, -3.8)".
        print("objects: " + string.Join(", ", Object.FindObjectsOfType<Transform>().Where(t => t.parent == null)
            .Select(t => string.Format(CultureInfo.InvariantCulture, "{0} ({1:0.0}, {2:0.0})", t.name, t.position.x, t.position.y))));
    }
}
