// Stand-in for the game engine's player loop: it holds the scene's objects and runs the frames
// (Awake, Start, Update, coroutines, Invoke, trigger overlaps, OnGUI), delivers taps, keys and
// swipes, and loads scenes through the builder that the host hands it. Every effect outside the
// game goes through Engine.Print, one line each.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Pending
        {
            public MonoBehaviour owner; public string method; public float due;
            public Pending(MonoBehaviour o, string m, float d) { owner = o; method = m; due = d; }
        }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static HashSet<GameObject> kept = new HashSet<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Pending> invokes = new List<Pending>();
        static List<(Object obj, float due)> destroys = new List<(Object, float)>();
        static HashSet<(Collider, Collider)> overlaps = new HashSet<(Collider, Collider)>();
        static bool loading;
        static string pendingScene;
        internal static int frame;
        internal static KeyCode? keyDown;
        internal static Touch[] touches = new Touch[0];
        internal static MonoBehaviour current;

        /// <summary>Builds the objects of the named scene; the host sets it.</summary>
        public static Action<string> SceneBuilder = name => { };
        /// <summary>Every line the game prints; the host writes it out, tests read Log.</summary>
        public static Action<string> Output = Console.WriteLine;
        public static readonly List<string> Log = new List<string>();
        public static string ActiveScene = "";
        public static bool QuitRequested;
        public static readonly Dictionary<MonoBehaviour, string> GuiLabels = new Dictionary<MonoBehaviour, string>();

        public static void Print(string line) { Log.Add(line); Output(line); }

        /// <summary>Forgets every object, preference, time and service state.</summary>
        public static void Reset()
        {
            objects.Clear(); kept.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear(); overlaps.Clear();
            Log.Clear(); Errors.Clear(); GuiLabels.Clear(); PlayerPrefs.values.Clear();
            Time.time = 0; frame = 0; pendingScene = null; QuitRequested = false; keyDown = null; touches = new Touch[0];
            Social.Reset(); Application.systemLanguage = SystemLanguage.English; AndroidJavaObject.SystemSettings.Clear();
            Random.InitState(0);
        }

        public static IEnumerable<GameObject> Objects { get { return objects; } }
        public static GameObject Find(string name) { return objects.FirstOrDefault(g => g.name == name); }

        /// <summary>Takes a template object out of the scene, as a prefab stands outside it.</summary>
        public static T Prefab<T>(T obj) where T : Object
        {
            GameObject go = obj as GameObject ?? (obj as Component).gameObject;
            foreach (GameObject g in go.Tree()) objects.Remove(g);
            return obj;
        }

        public static void LoadScene(string name)
        {
            foreach (GameObject g in objects.ToList())
                if (g.transform.parent == null && !kept.Contains(g)) Remove(g);
            ActiveScene = name;
            loading = true;
            SceneBuilder(name);
            loading = false;
            foreach (GameObject g in objects.ToList()) if (g.transform.parent == null) Activated(g);
            Print("scene loaded: " + name);
        }

        internal static void RequestScene(string name) { pendingScene = name; }

        public static void Run(float seconds)
        {
            for (int n = Mathf.RoundToInt(seconds / Time.deltaTime); n > 0; n--) Frame();
        }

        public static void Frame()
        {
            foreach (MonoBehaviour b in Behaviours())
                if (!b.started && b.awoken && b.isActiveAndEnabled && !b.destroyed) { b.started = true; Call(b, "Start", null); }
            Triggers();
            foreach (MonoBehaviour b in Behaviours()) if (b.started && b.isActiveAndEnabled && !b.destroyed) Call(b, "Update", null);
            foreach (Pending p in invokes.Where(i => i.due <= Time.time + 1e-4f).OrderBy(i => i.due).ToList())
                if (invokes.Remove(p) && !p.owner.destroyed) Call(p.owner, p.method, null);
            foreach (Coroutine c in coroutines.ToList())
                if (!c.done && c.resumeFrame <= frame && c.resumeTime <= Time.time + 1e-4f && (c.waitFor == null || c.waitFor.done)) Step(c);
            foreach (Animation a in objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Animation>()).ToList()) a.Advance();
            foreach (MonoBehaviour b in Behaviours()) if (b.started && b.isActiveAndEnabled) { current = b; Call(b, "OnGUI", null); current = null; }
            keyDown = null;
            touches = new Touch[0];
            frame++;
            Time.time += Time.deltaTime;
            foreach (var d in destroys.Where(d => d.due <= Time.time).ToList()) { destroys.Remove(d); Remove(d.obj); }
            if (pendingScene != null) { string s = pendingScene; pendingScene = null; LoadScene(s); }
        }

        static List<MonoBehaviour> Behaviours()
        {
            return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        }

        public static void Tap(GameObject go)
        {
            Collider c = go.GetComponent<Collider>();
            if (c == null || !c.enabled || !go.activeInHierarchy) return;
            // Only the two release messages are sent. Unity would first send OnMouseDown on the
            // press, and that message never reaches a script here.
            go.SendMessage("OnMouseUp");
            go.SendMessage("OnMouseUpAsButton");
        }

        public static void PressKey(KeyCode key) { keyDown = key; Frame(); }

        public static void Swipe(Vector2 from, float dx, float dy)
        {
            touches = new[] { new Touch { phase = TouchPhase.Began, position = from } };
            Frame();
            touches = new[] { new Touch { phase = TouchPhase.Ended, position = from + new Vector2(dx, dy) } };
            Frame();
        }

        internal static void Activated(GameObject go)
        {
            if (loading || !go.activeInHierarchy) return;
            foreach (GameObject g in go.Tree().Where(g => g.activeInHierarchy).ToList())
                foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
                    if (!b.awoken) { b.awoken = true; Call(b, "Awake", null); }
        }

        internal static void Deactivated(GameObject go)
        {
            var tree = new HashSet<GameObject>(go.Tree());
            StopCoroutines(null, c => tree.Contains(c.owner.gameObject));
            overlaps.RemoveWhere(p => tree.Contains(p.Item1.gameObject) || tree.Contains(p.Item2.gameObject));
        }

        internal static void Destroy(Object obj, float t)
        {
            // A component destroyed with no delay is removed at once, mid-frame. A GameObject is
            // removed at the end of the current Frame, once the due time is reached. Unity defers
            // both until after the current Update loop.
            if (t > 0) destroys.Add((obj, Time.time + t));
            else if (obj is GameObject) destroys.Add((obj, Time.time));
            else Remove(obj);
        }

        static void Remove(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (GameObject g in go.Tree().ToList())
                {
                    g.destroyed = true;
                    objects.Remove(g);
                    foreach (Component c in g.components.ToList()) Remove(c);
                }
                go.transform.parent?.children.Remove(go.transform);
                kept.Remove(go);
                overlaps.RemoveWhere(p => p.Item1.destroyed || p.Item2.destroyed);
            }
            else
            {
                obj.destroyed = true;
                var c = (Component)obj;
                if (c is MonoBehaviour b) Call(b, "OnDestroy", null);
                c.gameObject.components.Remove(c);
                StopCoroutines(null, k => k.owner == obj);
                invokes.RemoveAll(i => i.owner == obj);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            var c = new Coroutine { owner = owner, routine = routine, method = method };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.Where(c => (owner == null || c.owner == owner) && which(c)).ToList())
            {
                c.done = true;
                coroutines.Remove(c);
            }
        }

        static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine != null && c.routine.MoveNext(); }
            catch (Exception ex) { Error(ex); more = false; }
            if (!more || c.done) { c.done = true; coroutines.Remove(c); return; }
            object y = c.routine.Current;
            c.resumeFrame = frame + 1;
            c.resumeTime = y is WaitForSeconds w ? Time.time + w.seconds : 0;
            c.waitFor = y as Coroutine ?? (y is IEnumerator nested ? StartCoroutine(c.owner, nested, null) : null);
        }

        /// <summary>
        /// Unity sends trigger messages only when a trigger collider and a Rigidbody are involved.
        /// Here every pair of enabled colliders on different active objects whose bounds intersect
        /// gets OnTriggerEnter once when the overlap starts and OnTriggerExit when it ends. Each
        /// object receives the other's collider.
        /// </summary>
        static void Triggers()
        {
            List<Collider> all = objects.Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                    if (all[i].gameObject != all[j].gameObject && all[i].bounds.Intersects(all[j].bounds)) now.Add((all[i], all[j]));
            foreach (var p in now.Where(p => !overlaps.Contains(p)).ToList())
            {
                overlaps.Add(p);
                p.Item1.gameObject.SendMessage("OnTriggerEnter", p.Item2);
                p.Item2.gameObject.SendMessage("OnTriggerEnter", p.Item1);
            }
            foreach (var p in overlaps.Where(p => !now.Contains(p)).ToList())
            {
                overlaps.Remove(p);
                p.Item1.gameObject.SendMessage("OnTriggerExit", p.Item2);
                p.Item2.gameObject.SendMessage("OnTriggerExit", p.Item1);
            }
        }

        internal static void ColliderDisabled(Collider c) { overlaps.RemoveWhere(p => p.Item1 == c || p.Item2 == c); }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static object Call(MonoBehaviour b, string name, object arg)
        {
            if (!methods.TryGetValue((b.GetType(), name), out MethodInfo m))
            {
                for (Type t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                methods[(b.GetType(), name)] = m;
            }
            if (m == null) return null;
            try { return m.Invoke(b, m.GetParameters().Length == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException e) { Error(e.InnerException); return null; }
        }

        /// <summary>As the engine does, an exception in a script is logged and the frame goes on.</summary>
        internal static void Error(Exception e)
        {
            Errors.Add(e);
            Print("error: " + e.GetType().Name + ": " + e.Message + " at " + e.StackTrace?.Split('\n')[0].Trim());
        }

        public static readonly List<Exception> Errors = new List<Exception>();
    }
}
