using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using KBEngine;
using Saber.Constant;
using Saber.Scenes;
using Saber.Web;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every test starts from a clean engine: no objects, no PlayerPrefs, no save folder, no game
/// singletons.
/// </summary>
public abstract class GameTest
{
    static readonly string Save = Path.Combine(AppContext.BaseDirectory, "save");

    protected GameTest()
    {
        Application.persistentDataPath = Save;
        Engine.Reset();
        Clear(typeof(Adunion4Unity), "mInstance");
        Clear(typeof(MyEnvironment), "instance");
        Clear(typeof(SceneManager), "instance");
        Clear(typeof(testAndroid), "ads_showing");
        Server.calls.Clear();
        Server.online = true;
        Common.urlPort = "";
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
    }

    static void Clear(Type type, string field)
    {
        FieldInfo f = type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic);
        f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
    }

    protected static MyEnvironment Env { get { return MyEnvironment.GetInstance(); } }

    /// <summary>
    /// Starts the game as the example does, and lets the menu open.
    /// </summary>
    protected static void StartGame(bool low = false)
    {
        Host.Start(Save, low);
        Host.Wait(1.1f);
    }

    /// <summary>
    /// Clicks each button in turn, apart enough for the menu to take each click.
    /// </summary>
    protected static void Click(params string[] buttons)
    {
        foreach (string button in buttons)
        {
            Host.Wait(0.15f);
            Host.Run("click " + button);
        }
    }

    /// <summary>
    /// A player who has done the tutorial and seen today's daily bonus.
    /// </summary>
    protected static void Veteran()
    {
        Env.Freshman = false;
        Env.daily_show = true;
    }

    /// <summary>
    /// From the menu to the first solo level, past its mission info, as a veteran player.
    /// </summary>
    protected static void StartLevel()
    {
        Veteran();
        Click("main_battle_button", "mission_start_button");
        Host.Wait(0.2f);
        Host.Run("key escape");
    }

    protected static void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Host.Run(command);
        }
    }

    /// <summary>
    /// What the game and its stand-ins print while the action runs.
    /// </summary>
    protected static string Output(Action action)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter { NewLine = "\n" };
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    protected static GameObject Find(string name)
    {
        return GameObject.Find(name);
    }

    protected static bool Shown(string name)
    {
        return GameObject.Find(name) != null;
    }

    protected static T Get<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }
}
