// The start: a console program that does the engine player's part for the game assembly. It builds the scenes and
// prefabs in code (Scenes*.cs), runs frames of 1/60 s, takes one typed command a line and shows the state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// One run of the game in this process: Boot, then Execute one command at a time. Tests make one per run; the
/// engine stand-in and the game's static fields are reset by Boot.
/// </summary>
public sealed class GameHost
{
    readonly TextWriter output;

    public bool Ended { get; private set; }

    public GameHost(TextWriter output = null)
    {
        this.output = output ?? Console.Out;
    }

    /// <summary>Starts the game: empty engine, data folder, seed, scenes, then the boot scene (build index 0).</summary>
    public void Boot(string dataDir, int seed)
    {
        Engine.Reset();
        Engine.Log = output;
        GameStatics.Restore();
        if (!string.IsNullOrEmpty(dataDir))
        {
            Directory.CreateDirectory(dataDir);
            Application.persistentDataPath = Path.GetFullPath(dataDir);
        }
        UnityEngine.Random.InitState(seed);
        Scenes.RegisterAll();
        SceneManager.LoadScene(0);
        Ended = false;
    }

    /// <summary>Runs one command line; false once the game has ended (quit command or Application.Quit).</summary>
    public bool Execute(string line)
    {
        line = (line ?? "").Trim();
        if (line.Length == 0 || line.StartsWith("#") || Ended)
            return !Ended;

        output.WriteLine("> " + line);
        string[] parts = Tokens(line);
        string arg = parts.Length > 1 ? parts[1] : null;

        try
        {
            switch (parts[0].ToLowerInvariant())
            {
                case "wait":
                    Frames((int)Math.Round(ParseFloat(arg ?? "1") * 60));
                    break;
                case "tap":
                    Input.SimulateTap();
                    Frames(1);
                    break;
                case "key":
                    Input.SimulateKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
                    Frames(1);
                    break;
                case "click":
                    Click(arg, parts.Length > 2 ? parts[2] : null, parts.Length > 3 ? string.Join(" ", parts.Skip(3)) : null);
                    break;
                case "away":
                    Engine.SetFocus(false);
                    break;
                case "back":
                    Engine.SetFocus(true);
                    break;
                case "pos":
                    foreach (Transform t in Walk())
                        if (t.gameObject.activeInHierarchy && t.name == arg)
                            output.WriteLine(t.name + " at " + t.position + ", layer " + LayerMask.LayerToName(t.gameObject.layer)
                                + (t.GetComponent<Renderer>()?.sharedMaterial is Material m ? ", material " + m.name : ""));
                    break;
                case "show":
                    output.Write(Show());
                    break;
                case "quit":
                    Ended = true;
                    break;
                default:
                    output.WriteLine("unknown command: " + parts[0]);
                    break;
            }
        }
        catch (Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null)
                e = e.InnerException;
            output.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
        }

        if (Engine.QuitRequested)
            Ended = true;
        return !Ended;
    }

    /// <summary>Words of a command; "double quotes" keep a name with spaces together.</summary>
    static string[] Tokens(string line)
    {
        var tokens = new List<string>();
        var current = new StringBuilder();
        bool quoted = false, any = false;
        foreach (char ch in line)
        {
            if (ch == '"')
            {
                quoted = !quoted;
                any = true;
            }
            else if (char.IsWhiteSpace(ch) && !quoted)
            {
                if (any)
                    tokens.Add(current.ToString());
                current.Clear();
                any = false;
            }
            else
            {
                current.Append(ch);
                any = true;
            }
        }
        if (any)
            tokens.Add(current.ToString());
        return tokens.ToArray();
    }

    /// <summary>Runs frames, stopping when the game quits.</summary>
    public void Frames(int count)
    {
        for (int i = 0; i < count && !Engine.QuitRequested; i++)
            Engine.Step();
    }

    /// <summary>
    /// What a UI button or an animation event does: calls METHOD on a component of the active object named OBJECT
    /// ("Name#2" picks the second active object of that name).
    /// </summary>
    public void Click(string objectName, string method, string arg)
    {
        if (objectName == null || method == null)
            throw new ArgumentException("usage: click OBJECT METHOD [ARG]");

        int index = 1;
        int hashIndex = objectName.LastIndexOf('#');
        if (hashIndex > 0 && int.TryParse(objectName.Substring(hashIndex + 1), out index))
            objectName = objectName.Substring(0, hashIndex);
        else
            index = 1;

        GameObject target = Walk().Where(t => t.gameObject.activeInHierarchy && t.name == objectName)
            .Select(t => t.gameObject).Skip(index - 1).FirstOrDefault();
        if (target == null)
            throw new ArgumentException("no active object named " + objectName);

        foreach (Component c in target.GetComponents<Component>())
        {
            if (c == null)
                continue;
            foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (m.Name != method || m.IsGenericMethodDefinition)
                    continue;
                ParameterInfo[] ps = m.GetParameters();
                int required = ps.Count(p => !p.IsOptional);
                int given = arg == null ? 0 : 1;
                if (given < required || given > ps.Length)
                    continue;
                object[] values = new object[ps.Length];
                for (int i = 0; i < ps.Length; i++)
                    values[i] = i < given ? Convert(arg, ps[i].ParameterType) : ps[i].DefaultValue;
                m.Invoke(c, values);
                return;
            }
        }
        throw new ArgumentException("no component of " + objectName + " has a method " + method);
    }

    static object Convert(string text, Type type)
    {
        if (type == typeof(string)) return text;
        if (type == typeof(int)) return int.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
        if (type == typeof(float)) return ParseFloat(text);
        if (type == typeof(bool)) return bool.Parse(text);
        if (type.IsEnum) return Enum.Parse(type, text, true);
        throw new ArgumentException("cannot pass an argument of type " + type.Name);
    }

    static float ParseFloat(string text)
    {
        return float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The open windows (active objects with a Window) with the texts of their active labels, then a state line.
    /// </summary>
    public string Show()
    {
        var sb = new StringBuilder();
        foreach (Transform t in Walk())
        {
            Window window = t.GetComponent<Window>();
            if (window == null || !t.gameObject.activeInHierarchy)
                continue;
            var texts = new List<string>();
            Labels(t, window, texts);
            sb.Append("[" + t.name + "]");
            if (texts.Count > 0)
                sb.Append(" " + string.Join(" | ", texts));
            sb.AppendLine();
        }
        sb.AppendLine(StateLine());
        return sb.ToString();
    }

    static void Labels(Transform t, Window owner, List<string> texts)
    {
        if (!t.gameObject.activeInHierarchy)
            return;
        Window w = t.GetComponent<Window>();
        if (w != null && w != owner)
            return;
        foreach (Component c in t.GetComponents<Component>())
        {
            string text = null;
            if (c is TMP_Text tt && tt.enabled)
                text = tt.text;
            if (!string.IsNullOrEmpty(text))
                texts.Add(text.Replace("\n", " "));
        }
        for (int i = 0; i < t.childCount; i++)
            Labels(t.GetChild(i), owner, texts);
    }

    public static string StateLine()
    {
        var sb = new StringBuilder("state: game " + GameManager.CurrentGameState);
        CustomGameManager cgm = CustomGameManager.Instance;
        if (cgm != null)
        {
            sb.Append(", round " + cgm.GameState);
            PointsManager pm = cgm.PointsManager;
            if (pm != null)
            {
                sb.Append(", points " + pm.Points + ", health " + Mathf.RoundToInt(pm.Health));
                if (pm.ComboCombinator != null)
                    sb.Append(", combo x" + pm.ComboCombinator.ComboMultipler);
            }
        }
        MoneyManager money = MoneyManager.Instance;
        if (money != null && money.PlayerProfile != null)
            sb.Append(", money " + money.MoneyAmount);
        BladesManager blades = BladesManager.Instance;
        if (blades != null && blades.Blades != null && blades.Blades.Length > 0)
            sb.Append(", blade " + blades.CurrentBlade.BladeName);
        LevelManager levels = LevelManager.Instance;
        if (levels != null && levels.CurrentGameMode != null)
            sb.Append(", mode " + levels.CurrentGameMode.name);
        return sb.ToString();
    }

    /// <summary>Every live object of the loaded scenes (and the kept ones), parents before children.</summary>
    public static IEnumerable<Transform> Walk()
    {
        var roots = new List<Transform>();
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
            if (t != null && t.parent == null)
                roots.Add(t);
        foreach (Transform root in roots)
            foreach (Transform t in Subtree(root))
                yield return t;
    }

    static IEnumerable<Transform> Subtree(Transform t)
    {
        yield return t;
        for (int i = 0; i < t.childCount; i++)
            foreach (Transform c in Subtree(t.GetChild(i)))
                yield return c;
    }
}

/// <summary>
/// Keeps the game's static fields as they were before the first run and puts them back for each new run, so
/// several runs in one process start like fresh processes.
/// </summary>
static class GameStatics
{
    static List<KeyValuePair<FieldInfo, object>> initial;

    public static void Restore()
    {
        if (initial == null)
        {
            initial = new List<KeyValuePair<FieldInfo, object>>();
            foreach (Type t in Types())
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral && !f.IsInitOnly)
                        initial.Add(new KeyValuePair<FieldInfo, object>(f, f.GetValue(null)));
            return;
        }
        foreach (var kv in initial)
            kv.Key.SetValue(null, kv.Value);
    }

    /// <summary>The game's types, with the closed generic bases (ModuleBase&lt;T&gt;, GlobalBehaviour&lt;T&gt;) they use.</summary>
    static IEnumerable<Type> Types()
    {
        Assembly game = typeof(GameManager).Assembly;
        var seen = new HashSet<Type>();
        foreach (Type t in game.GetTypes())
        {
            if (t.ContainsGenericParameters)
                continue;
            for (Type b = t; b != null && b.Assembly == game; b = b.BaseType)
                if (!b.ContainsGenericParameters && seen.Add(b))
                    yield return b;
        }
    }
}

public static class Program
{
    public static int Main(string[] args)
    {
        int seed = 0;
        string dataDir = Path.Combine(Directory.GetCurrentDirectory(), "data");
        for (int i = 0; i < args.Length - 1; i++)
        {
            if (args[i] == "--seed")
                seed = int.Parse(args[++i]);
            else if (args[i] == "--data")
                dataDir = args[++i];
        }

        var host = new GameHost();
        host.Boot(dataDir, seed);
        string line;
        while ((line = Console.ReadLine()) != null)
            if (!host.Execute(line))
                break;
        return 0;
    }
}
