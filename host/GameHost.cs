// Unity's part, for the typed commands and for the tests: starts the server stand-in, registers the scenes,
// runs frames and plays the player's taps, touches and back key.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Weldarix.Server;

public static class GameHost
{
    static readonly Assembly GameAssembly = typeof(GameController).Assembly;

    /// <summary>The server stand-in of the current boot.</summary>
    public static GameServer Server { get; private set; }

    /// <summary>Set by the quit command or by the game's Application.Quit.</summary>
    public static bool QuitRequested { get; private set; }

    /// <summary>Starts a fresh server stand-in and points http_proxy at it, registers the scenes, loads the
    /// boot scene and runs frames until the main menu shows, or a brand-new player's practice run
    /// (at most maxSeconds of game time).</summary>
    public static bool Boot(float maxSeconds = 30f)
    {
        Shutdown();
        Server = GameServer.Start();
        Environment.SetEnvironmentVariable("http_proxy", Server.ProxyUrl);
        Environment.SetEnvironmentVariable("HTTP_PROXY", Server.ProxyUrl);
        TestLoop.Reset();
        // A fresh launch: no menu shortcut is left over from an earlier boot's run.
        GameController.CurrentShotcut = GameController.MainMenuShotcut.None;
        QuitRequested = false;
        TestLoop.RegisterScene(MenuScenes.BootSceneName, MenuScenes.BuildBoot);
        TestLoop.RegisterScene(GameController.MenuSceneName, MenuScenes.BuildMenu);
        TestLoop.RegisterScene(GameController.RunningSceneName, RunningScene.Build);
        TestLoop.LoadScene(MenuScenes.BootSceneName);
        return RunUntil(() => MainMenuShown || (Level != null && Level.Player != null), maxSeconds);
    }

    public static void Shutdown()
    {
        if (Server != null)
        {
            Server.Dispose();
            Server = null;
        }
    }

    /// <summary>The main menu screen is up and its opening is over.</summary>
    public static bool MainMenuShown
    {
        get
        {
            BackButtonManager back = UnityEngine.Object.FindObjectOfType<BackButtonManager>();
            return UnityEngine.Object.FindObjectOfType<UI_MainMenu>() != null && (back == null || !back.BackButtonDisabled);
        }
    }

    /// <summary>The running scene's controller, once a level is loaded.</summary>
    public static IngameController Level
    {
        get { return UnityEngine.Object.FindObjectOfType<IngameController>(); }
    }

    public static void Frames(int count)
    {
        TestLoop.Step(count);
    }

    public static void Wait(float seconds)
    {
        TestLoop.StepSeconds(seconds);
    }

    /// <summary>Runs frames until the condition holds, at most maxSeconds of game time; returns the condition.</summary>
    public static bool RunUntil(Func<bool> condition, float maxSeconds)
    {
        double end = Time.realtimeSinceStartup + maxSeconds;
        while (!condition() && Time.realtimeSinceStartup < end && !QuitRequested)
        {
            TestLoop.Step();
            QuitRequested |= TestLoop.QuitRequested;
        }
        return condition();
    }

    /// <summary>One typed command; returns what it prints (empty when nothing).</summary>
    public static string Execute(string line)
    {
        string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return "";
        }
        string result;
        try
        {
            result = Run(words[0], words.Skip(1).ToArray());
        }
        catch (FormatException e)
        {
            result = "bad number: " + e.Message;
        }
        QuitRequested |= TestLoop.QuitRequested;
        return result;
    }

    static string Run(string command, string[] args)
    {
        switch (command)
        {
            case "tap":
                return args.Length == 0 ? "usage: tap Class.Method [args]" : Tap(args[0], args.Skip(1).ToArray());
            case "click":
                return args.Length == 0 ? "usage: click Name" : Click(string.Join(" ", args));
            case "type":
                return args.Length == 0 ? "usage: type Name text" : TypeText(args[0], string.Join(" ", args.Skip(1)));
            case "frames":
                Frames(args.Length > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : 1);
                return "";
            case "wait":
                Wait(args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 1f);
                return "";
            case "back":
                Back();
                return "";
            case "press":
            case "release":
                Touch(command == "press", args);
                return "";
            case "show":
                return Show();
            case "quit":
                QuitRequested = true;
                return "";
            default:
                return "unknown command: " + command + " (tap, click, type, frames, wait, back, press, release, show, quit)";
        }
    }

    /// <summary>The tap on a button wired to Class.Method: calls it on the active instance (with Class[Member=value], the
    /// one whose member shows that value, as one card tile of several), then runs a frame.</summary>
    public static string Tap(string handler, params string[] args)
    {
        string[] which = null;
        int open = handler.IndexOf('['), close = handler.IndexOf(']');
        if (open > 0 && close > open)
        {
            which = handler.Substring(open + 1, close - open - 1).Split('=');
            handler = handler.Remove(open, close - open + 1);
        }
        int dot = handler.LastIndexOf('.');
        Type type = dot > 0 ? FindGameType(handler.Substring(0, dot)) : null;
        if (type == null)
        {
            return "no such class: " + handler;
        }
        string name = handler.Substring(dot + 1);
        MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public)
            .Where(m => m.Name == name && Fits(m, args.Length))
            .OrderBy(m => m.GetParameters().Length == args.Length ? 0 : 1).FirstOrDefault();
        if (method == null)
        {
            return "no method " + name + " on " + type.Name + " taking " + args.Length + " argument(s)";
        }
        object target = UnityEngine.Object.FindObjectsOfType<Component>().FirstOrDefault(c => type.IsInstanceOfType(c) && (!(c is Behaviour) || ((Behaviour)c).enabled)
            && (which == null || Convert.ToString(type.GetProperty(which[0])?.GetValue(c) ?? type.GetField(which[0])?.GetValue(c), CultureInfo.InvariantCulture) == which[1]));
        if (target == null)
        {
            return "no active " + type.Name;
        }
        object[] values;
        try
        {
            values = Arguments(method.GetParameters(), args);
        }
        catch (Exception e)
        {
            return "bad argument: " + e.Message;
        }
        try
        {
            method.Invoke(target, values);
        }
        catch (TargetInvocationException e)
        {
            Debug.LogException(e.InnerException ?? e);
        }
        TestLoop.Step();
        return "";
    }

    static Type FindGameType(string name)
    {
        return GameAssembly.GetType(name) ?? GameAssembly.GetTypes().FirstOrDefault(t => t.Name == name || t.FullName == name);
    }

    static bool Fits(MethodInfo m, int count)
    {
        ParameterInfo[] ps = m.GetParameters();
        return !m.IsGenericMethodDefinition && count <= ps.Length && ps.Skip(count).All(p => p.IsOptional);
    }

    static object[] Arguments(ParameterInfo[] ps, string[] args)
    {
        object[] values = new object[ps.Length];
        for (int i = 0; i < ps.Length; i++)
        {
            Type t = ps[i].ParameterType;
            if (i >= args.Length)
            {
                values[i] = ps[i].DefaultValue;
            }
            else if (t.IsEnum)
            {
                values[i] = Enum.Parse(t, args[i], true);
            }
            else if (t == typeof(string))
            {
                values[i] = args[i];
            }
            else
            {
                values[i] = Convert.ChangeType(args[i], Nullable.GetUnderlyingType(t) ?? t, CultureInfo.InvariantCulture);
            }
        }
        return values;
    }

    /// <summary>Clicks the active Button of that object name (the topmost when several; "A/B" names a path), then runs a frame.</summary>
    public static string Click(string name)
    {
        Button button = UnityEngine.Object.FindObjectsOfType<Button>().LastOrDefault(b => name.Contains("/") ? b.gameObject == GameObject.Find(name) : b.name == name);
        if (button == null)
        {
            return "no active button " + name;
        }
        if (!button.interactable || !button.enabled)
        {
            return "button " + name + " is not interactable";
        }
        button.onClick.Invoke();
        TestLoop.Step();
        return "";
    }

    /// <summary>Types the text into the active InputField of that object name (the topmost when several), as the player
    /// types it, then runs a frame.</summary>
    public static string TypeText(string name, string text)
    {
        InputField field = UnityEngine.Object.FindObjectsOfType<InputField>().LastOrDefault(f => f.name == name);
        if (field == null)
        {
            return "no active input field " + name;
        }
        if (!field.interactable || !field.enabled)
        {
            return "input field " + name + " is not interactable";
        }
        field.text = text;
        TestLoop.Step();
        return "";
    }

    /// <summary>The device's back key, down for one frame.</summary>
    public static void Back()
    {
        TestLoop.PressKey(KeyCode.Escape);
        TestLoop.Step();
    }

    /// <summary>Touch down (press) or up (release), at the screen's centre or the given position; read from the next frame.</summary>
    public static void Touch(bool down, params string[] position)
    {
        Vector2 at = position.Length >= 2
            ? new Vector2(float.Parse(position[0], CultureInfo.InvariantCulture), float.Parse(position[1], CultureInfo.InvariantCulture))
            : new Vector2(Screen.width / 2f, Screen.height / 2f);
        TestLoop.SetPointer(at, down);
        TestLoop.Step();
    }

    public static void Press() { Touch(true); }

    public static void Release() { Touch(false); }

    /// <summary>The active panels (active objects carrying one of the game's scripts, on a UI root) with their texts and buttons,
    /// and the level's distance, hero and boss when a level runs.</summary>
    public static string Show()
    {
        StringBuilder text = new StringBuilder();
        IngameController level = Level;
        if (level != null)
        {
            text.AppendLine(LevelLine(level));
        }
        foreach (GameObject root in Roots())
        {
            ShowPanel(root, 0, text);
        }
        return text.ToString().TrimEnd();
    }

    static IEnumerable<GameObject> Roots()
    {
        return UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null && t is RectTransform).Select(t => t.gameObject);
    }

    static string LevelLine(IngameController level)
    {
        string line = string.Format(CultureInfo.InvariantCulture, "level: distance {0:0.0} m, score {1:0}", level.Distance, level.Score);
        BoostablePlayerCharacter hero = level.Player;
        if (hero != null)
        {
            Vector3 p = hero.transform.position;
            line += string.Format(CultureInfo.InvariantCulture, "; hero at ({0:0.00}, {1:0.00}), {2}, {3}, health {4}", p.x, p.y, hero.VitalityStatus, hero.CurrentState, hero.Health);
        }
        BossEntity boss = level.BossInstance;
        if (boss != null)
        {
            line += string.Format(CultureInfo.InvariantCulture, "; boss {0} at {1:0.00}, {2}, health {3}", boss.name.Replace("(Clone)", ""), boss.transform.position.x, boss.VitalityStatus, boss.Health);
        }
        return line;
    }

    /// <summary>Prints a panel's header, its own texts, digit rows and buttons, then the panels inside it;
    /// a panel with nothing to show inside is left out below the screens.</summary>
    static void ShowPanel(GameObject go, int indent, StringBuilder text)
    {
        string[] scripts = Scripts(go).Select(b => b.GetType().Name).ToArray();
        bool panel = scripts.Length > 0 || go.transform.parent == null;
        List<string> lines = new List<string>();
        List<GameObject> inner = new List<GameObject>();
        if (panel)
        {
            Collect(go, lines, inner, true);
        }
        else
        {
            inner.AddRange(Children(go));
        }
        StringBuilder below = new StringBuilder();
        foreach (GameObject child in inner)
        {
            ShowPanel(child, panel ? indent + 1 : indent, below);
        }
        string pad = new string(' ', indent * 2);
        if (panel && (indent <= 1 || lines.Count > 0 || below.Length > 0))
        {
            text.AppendLine(pad + go.name + (scripts.Length > 0 ? " [" + string.Join(", ", scripts) + "]" : ""));
            foreach (string l in lines)
            {
                text.AppendLine(pad + "  " + l);
            }
        }
        text.Append(below);
    }

    static IEnumerable<GameObject> Children(GameObject go)
    {
        foreach (Transform child in go.transform)
        {
            if (child.gameObject.activeInHierarchy)
            {
                yield return child.gameObject;
            }
        }
    }

    /// <summary>The game's scripts on the object itself.</summary>
    static IEnumerable<MonoBehaviour> Scripts(GameObject go)
    {
        return go.GetComponentsInChildren<MonoBehaviour>(true).Where(b => b.gameObject == go && b.GetType().Assembly == GameAssembly);
    }

    static bool HasScript(GameObject go)
    {
        return Scripts(go).Any();
    }

    /// <summary>The panel's own content, down to the next objects carrying a script (those are collected as inner panels).</summary>
    static void Collect(GameObject go, List<string> lines, List<GameObject> inner, bool top)
    {
        if (!top && HasScript(go))
        {
            inner.Add(go);
            return;
        }
        Text label = go.GetComponent<Text>();
        if (label != null && label.enabled && !string.IsNullOrEmpty(label.text))
        {
            lines.Add(go.name + ": \"" + label.text.Replace("\n", "\\n") + "\"");
        }
        string digits = Digits(go);
        if (digits != null)
        {
            lines.Add(go.name + ": " + digits);
            return;
        }
        Button button = go.GetComponent<Button>();
        if (button != null && button.enabled)
        {
            lines.Add("button " + go.name + (button.interactable ? "" : " (not interactable)"));
        }
        if (go.GetComponent<InputField>() != null)
        {
            lines.Add("input " + go.name);
        }
        foreach (GameObject child in Children(go))
        {
            Collect(child, lines, inner, false);
        }
    }

    /// <summary>A row of digit images (children whose images show the sprites "0" to "9") read as its number.</summary>
    static string Digits(GameObject go)
    {
        StringBuilder number = new StringBuilder();
        foreach (GameObject child in Children(go))
        {
            Image image = child.GetComponentInChildren<Image>();
            if (image == null || image.sprite == null || image.sprite.name.Length != 1 || !char.IsDigit(image.sprite.name[0]))
            {
                return null;
            }
            number.Append(image.sprite.name);
        }
        return number.Length > 0 ? number.ToString() : null;
    }
}
