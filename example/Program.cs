// The example host: it does the engine's part. It builds the scene named on the command line
// (HomeHN by default), then reads one command a line from standard input (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Components the host moves itself: each frame of Run calls Move on them before Engine.Frame.
    /// A goto adds its mover once, and Start clears the list for the new scene.
    /// </summary>
    static readonly List<Pathfinding2D> movers = new List<Pathfinding2D>();

    /// <summary>
    /// Reads commands until quit, the end of input or a quit request from the engine. A command
    /// with too few arguments or a bad number prints the usage line, and the loop carries on.
    /// </summary>
    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : "HomeHN");
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            if (w[0] == "quit") break;
            try { Command(w); }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) { Console.WriteLine("usage: see README.md"); }
        }
    }

    /// <summary>Forgets everything, loads the scene, gives the application focus and runs 2 s.</summary>
    public static void Start(string scene)
    {
        Engine.Reset();
        movers.Clear();
        Engine.SceneBuilder = Scenes.Build;
        // This is set before LoadScene, so it is already in place when the scene's objects are
        // built.
        AndroidJavaObject.SystemSettings["accelerometer_rotation"] = 1;
        // A run that starts at the iOS home is the iOS build; every other start is Android.
        Application.platform = scene == "Home" ? RuntimePlatform.IPhonePlayer : RuntimePlatform.Android;
        Engine.LoadScene(scene);
        // ToList takes a copy first, so handlers that add or destroy objects do not change the
        // sequence being walked.
        foreach (GameObject g in Engine.Objects.ToList()) g.SendMessage("OnApplicationFocus", true);
        Run(2);
    }

    /// <summary>
    /// The frame count is seconds divided by the frame time, rounded: with a frame time of 0.02,
    /// Run(2) is 100 frames. Zero or negative seconds run no frame.
    /// </summary>
    public static void Run(float seconds)
    {
        for (int n = Mathf.RoundToInt(seconds / Time.deltaTime); n > 0 && !Engine.QuitRequested; n--)
        {
            // Unity's bool test on a component is false once it is destroyed, so movers of
            // destroyed objects are dropped before Move is called.
            movers.RemoveAll(m => !m);
            foreach (Pathfinding2D m in movers) m.Move();
            Engine.Frame();
        }
    }

    static GameObject Named(string name)
    {
        GameObject g = Engine.Find(name);
        if (g == null) Console.WriteLine("no object named " + name);
        return g;
    }

    /// <summary>
    /// Walks from the object up to the root. Any Button on the way that is not interactable makes
    /// it unpressable, and an object with no Button passes.
    /// </summary>
    static bool Pressable(Transform t)
    {
        Button b = t.GetComponent<Button>();
        return (b == null || b.interactable) && (t.parent == null || Pressable(t.parent));
    }

    /// <summary>
    /// Uses the invariant culture, so decimals are written with a dot. Bad text throws
    /// FormatException, which Main turns into the usage line.
    /// </summary>
    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>
    /// A missing argument throws IndexOutOfRangeException, which Main catches. tap and click take
    /// an optional number of seconds to run afterwards, 2 by default.
    /// </summary>
    public static void Command(string[] w)
    {
        GameObject g;
        switch (w[0])
        {
            case "tap":
                if ((g = Named(w[1])) != null) { Engine.Tap(g); Run(w.Length > 2 ? F(w[2]) : 2); }
                break;
            case "click":
                if ((g = Named(w[1])) != null)
                {
                    Button b = g.GetComponent<Button>();
                    // A button inside another button's panel is pressable only while that one is.
                    if (b != null && g.activeInHierarchy && Pressable(g.transform)) b.onClick.Invoke();
                    else Console.WriteLine(w[1] + " cannot be pressed");
                    Run(w.Length > 2 ? F(w[2]) : 2);
                }
                break;
            case "key":
                // "key escape 2" presses it twice, a frame apart, as a quick double press.
                for (int i = w.Length > 2 ? int.Parse(w[2]) : 1; i > 0 && w[1] == "escape"; i--) Engine.PressKey(KeyCode.Escape);
                Run(2);
                break;
            case "swipe":
                // The named object only has to exist. The swipe starts at screen point (540, 960)
                // with the two numbers given.
                if ((g = Named(w[1])) != null) { Engine.Swipe(new Vector2(540, 960), F(w[2]), F(w[3])); Run(2); }
                break;
            case "wait":
                Run(F(w[1]));
                break;
            case "goto":
                if ((g = Named(w[1])) != null)
                {
                    Pathfinding2D p = g.GetComponent<Pathfinding2D>();
                    if (p == null) { Console.WriteLine(w[1] + " has no Pathfinding2D"); break; }
                    var target = new Vector3(F(w[2]), F(w[3]), 0);
                    // A JS mover gets its start and target as one array. Any other mover searches
                    // from its own position to the target.
                    if (p.JS) p.FindJSPath(new[] { g.transform.position, target });
                    else p.FindPath(g.transform.position, target);
                    // The mover is added only once, so a second goto does not make Move run twice
                    // a frame.
                    if (!movers.Contains(p)) movers.Add(p);
                    Run(2);
                }
                break;
            case "show":
                if ((g = Named(w[1])) != null) Console.WriteLine(Show(g));
                break;
            case "prefs":
                foreach (var kv in PlayerPrefs.All) Console.WriteLine(kv.Key + " = " + kv.Value);
                break;
            case "scene":
                Console.WriteLine("scene " + Engine.ActiveScene + ": " + string.Join(", ", Engine.Objects.Select(o => o.name)));
                break;
            default:
                Console.WriteLine("unknown command " + w[0]);
                break;
        }
    }

    /// <summary>The object's state, its UI state, its scripts' public fields and what its OnGUI drew last.</summary>
    public static string Show(GameObject g)
    {
        Transform t = g.transform;
        var lines = new List<string>
        {
            string.Format("{0}: active {1}, parent {2}, position {3}, rotation {4}, scale {5}", g.name, g.activeInHierarchy, t.parent ? t.parent.name : "none", t.position, t.rotation, t.localScale)
        };
        foreach (Component c in g.GetComponents<Component>())
        {
            // RectTransform derives from Transform, so this test keeps UI rects and skips plain
            // transforms, which the first line already shows.
            if (c is Transform && !(c is RectTransform)) continue;
            var fields = c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)
                .Where(f => f.Name != "name").Select(f => f.Name + "=" + Value(f.GetValue(c)));
            var props = new[] { "isPlaying", "Playing" }
                .Select(n => c.GetType().GetProperty(n)).Where(p => p != null).Select(p => p.Name + "=" + Value(p.GetValue(c)));
            lines.Add("  " + c.GetType().Name + ": " + string.Join(", ", fields.Concat(props)));
            if (c is MonoBehaviour m && Engine.GuiLabels.TryGetValue(m, out string label)) lines.Add("  OnGUI: " + label);
        }
        return string.Join("\n", lines);
    }

    static string Value(object v)
    {
        // Strings are tested first because a string is itself IEnumerable and would otherwise
        // print as a list of characters.
        if (v is string s) return "\"" + s + "\"";
        if (v is System.Collections.IEnumerable e) return "[" + string.Join(", ", e.Cast<object>().Select(Value)) + "]";
        return v?.ToString() ?? "null";
    }
}
