using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using KBEngine;
using Saber.Constant;
using UnityEngine;
using yX.UI;

/// <summary>
/// Does Unity's part: sets up the player, runs frames of 1/30 s and turns each command into the
/// input, time or server message it stands for.
/// </summary>
public static class Host
{
    public const float FrameTime = 1 / 30f;

    /// <summary>
    /// The save folder, the prefab placeholders, the UI camera and the scenes; then the menu loads.
    /// </summary>
    public static void Start(string saveFolder, bool low)
    {
        Application.persistentDataPath = saveFolder;
        Application.sceneBuilder = Scenes.Build;
        Resources.loader = Scenes.Prefab;
        GameObject camera = new GameObject("UICamera");
        UnityEngine.Object.DontDestroyOnLoad(camera);
        UICamera.currentCamera = camera.AddComponent<Camera>();
        MyEnvironment.GetInstance().high = !low;
        Application.LoadLevel("test");
        Engine.Frame(FrameTime);
    }

    /// <summary>
    /// One command: click, press, release or drag NAME; key escape; touch; wait SECONDS; event NAME
    /// [ARGS]; drop; tree. An input command runs one frame.
    /// </summary>
    public static void Run(string line)
    {
        string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
        {
            return;
        }
        switch (w[0])
        {
            case "wait":
                Wait(float.Parse(w[1], CultureInfo.InvariantCulture));
                return;
            case "tree":
                Console.Write(Tree());
                return;
            case "click":
                Send(w[1], "OnClick", null);
                break;
            case "press":
            case "release":
                Send(w[1], "OnPress", w[0] == "press");
                break;
            case "drag":
                Send(w[1], "OnDrag", new Vector2(float.Parse(w[2], CultureInfo.InvariantCulture), float.Parse(w[3], CultureInfo.InvariantCulture)));
                break;
            case "key":
                Input.SetKeyDown((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true));
                break;
            case "touch":
                Input.touchCount = 1;
                break;
            case "event":
                KBEngine.Event.fireOut(w[1], Args(w));
                break;
            case "drop":
                Server.Drop();
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                return;
        }
        Engine.Frame(FrameTime);
    }

    public static void Wait(float seconds)
    {
        for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--)
        {
            Engine.Frame(FrameTime);
        }
    }

    static void Send(string name, string message, object value)
    {
        GameObject target = GameObject.Find(name);
        if (target == null)
        {
            Console.WriteLine("no active object " + name);
            return;
        }
        target.SendMessage(message, value);
    }

    /// <summary>
    /// true/false and whole numbers are parsed, the rest are strings; key=value words make one
    /// Dictionary, as the server sends a result.
    /// </summary>
    static object[] Args(string[] w)
    {
        var args = new List<object>();
        Dictionary<string, object> dict = null;
        for (int i = 2; i < w.Length; i++)
        {
            int eq = w[i].IndexOf('=');
            if (eq < 0)
            {
                args.Add(Value(w[i]));
                continue;
            }
            if (dict == null)
            {
                args.Add(dict = new Dictionary<string, object>());
            }
            dict[w[i].Substring(0, eq)] = Value(w[i].Substring(eq + 1));
        }
        return args.ToArray();
    }

    static object Value(string word)
    {
        bool b;
        int n;
        if (bool.TryParse(word, out b)) return b;
        if (int.TryParse(word, out n)) return n;
        return word;
    }

    /// <summary>
    /// The screen: the active objects below the UI root, with their label texts.
    /// </summary>
    public static string Tree()
    {
        var text = new StringBuilder("scene " + Application.loadedLevelName + "\n");
        foreach (GameObject root in Engine.Roots())
        {
            if (root.GetComponent<UIButtonListenner>() != null)
            {
                Print(root.transform, 0, text);
            }
        }
        return text.ToString();
    }

    static void Print(Transform t, int depth, StringBuilder text)
    {
        if (!t.gameObject.active)
        {
            return;
        }
        text.Append(' ', depth * 2).Append(t.name);
        UILabel label = t.GetComponent<UILabel>();
        if (label != null && label.text != "")
        {
            text.Append(" \"").Append(label.text.Replace("\n", " / ")).Append('"');
        }
        text.Append('\n');
        for (int i = 0; i < t.GetChildCount(); i++)
        {
            Print(t.GetChild(i), depth + 1, text);
        }
    }
}
