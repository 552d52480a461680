// Stand-in for the Unity player loop: the host steps the frames; messages, coroutines, destroys and scene loads run in Unity's order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static int defer, frame;

        /// <summary>The root objects of the scene, DontDestroyOnLoad ones too.</summary>
        public static List<GameObject> Roots()
        {
            return objects.FindAll(g => g.transform.parent == null);
        }

        /// <summary>One frame of dt seconds: Start, Update, coroutines, LateUpdate, then destroys and a pending scene load.</summary>
        public static void Frame(float dt)
        {
            frame++;
            Time.deltaTime = dt * Time.timeScale;
            Time.now += Time.deltaTime;
            Time.real += dt;
            var live = new List<Component>();
            foreach (GameObject g in objects.ToArray()) if (g.activeInHierarchy) live.AddRange(g.components);
            foreach (Component c in live) if (Ready(c) && !c.started) { c.started = true; Call(c, "Start"); }
            foreach (Component c in live) if (Ready(c) && c.started) Call(c, "Update");
            foreach (Coroutine co in routines.ToArray())
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) routines.Remove(co);
                else if (co.frame != frame && Time.now >= co.until && !Step(co)) routines.Remove(co);
            }
            foreach (Component c in live) if (Ready(c) && c.started) Call(c, "LateUpdate");
            while (doomed.Count > 0)
            {
                Object[] dead = doomed.ToArray();
                doomed.Clear();
                foreach (Object o in dead) Kill(o);
            }
            if (Application.pending != null) Load();
            Input.EndFrame();
        }

        /// <summary>Destroys every object, DontDestroyOnLoad ones too, and clears time, input, PlayerPrefs and the save folder.</summary>
        public static void Reset()
        {
            foreach (GameObject g in Roots()) Kill(g);
            objects.Clear();
            doomed.Clear();
            routines.Clear();
            Resources.cache.Clear();
            Time.now = Time.real = 0;
            Time.deltaTime = 0;
            Time.timeScale = 1;
            Input.EndFrame();
            PlayerPrefs.DeleteAll();
            AudioListener.pause = false;
            Application.loadedLevelName = "";
            Application.pending = null;
            if (Application.persistentDataPath != null && Directory.Exists(Application.persistentDataPath))
                Directory.Delete(Application.persistentDataPath, true);
        }

        static bool Ready(Component c)
        {
            return !c.destroyed && !c.doomed && !c.owner.doomed && c.awoken && c.On && c.owner.activeInHierarchy;
        }

        static void Load()
        {
            string level = Application.pending;
            Application.pending = null;
            foreach (GameObject g in Roots()) if (!g.keep) Kill(g);
            Application.loadedLevelName = level;
            defer++;
            try { if (Application.sceneBuilder != null) Application.sceneBuilder(level); }
            catch (Exception e) { Debug.LogException(e); }
            defer--;
            foreach (GameObject g in Roots()) Refresh(g);
        }

        internal static void Register(GameObject g)
        {
            if (Resources.loading) g.asset = true;
            else objects.Add(g);
        }

        /// <summary>Sends Awake and OnEnable, or OnDisable, to what became active or inactive in this subtree.</summary>
        internal static void Refresh(GameObject g)
        {
            if (defer > 0 || g.asset || g.destroyed) return;
            bool now = g.activeInHierarchy;
            if (now != g.wasActive)
            {
                g.wasActive = now;
                foreach (Component c in g.components.ToArray())
                {
                    if (now) Wake(c);
                    else if (c.enabledCalled) { c.enabledCalled = false; Call(c, "OnDisable"); }
                }
            }
            foreach (Transform t in g.transform.children.ToArray()) Refresh(t.gameObject);
        }

        static void Wake(Component c)
        {
            if (c.destroyed || !c.owner.activeInHierarchy) return;
            if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
            if (c.On && !c.enabledCalled && c.owner.activeInHierarchy) { c.enabledCalled = true; Call(c, "OnEnable"); }
        }

        internal static void Added(Component c)
        {
            if (defer == 0 && c.owner.wasActive) Wake(c);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.awoken || !b.owner.wasActive || b.destroyed) return;
            if (b.isEnabled) Wake(b);
            else if (b.enabledCalled) { b.enabledCalled = false; Call(b, "OnDisable"); }
        }

        /// <summary>Calls a message by reflection, any visibility, declared in the class or a base; an exception is printed.</summary>
        internal static void Call(Component c, string name, object arg = null)
        {
            MethodInfo m = Method(c.GetType(), name);
            if (m == null) return;
            try { m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (ArgumentException e) { Debug.LogException(e); }
        }

        static MethodInfo Method(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
            methods[key] = found;
            return found;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            if (Step(co)) routines.Add(co);
            return co;
        }

        /// <summary>Runs a coroutine to its next yield; WaitForSeconds waits scaled time, anything else one frame.</summary>
        static bool Step(Coroutine co)
        {
            try { if (!co.routine.MoveNext()) return false; }
            catch (Exception e) { Debug.LogException(e); return false; }
            // Unity waits on other yielded values too: a yielded Coroutine holds until that
            // coroutine ends, and WaitForEndOfFrame resumes at the end of the same frame.
            var wait = co.routine.Current as WaitForSeconds;
            co.until = wait == null ? 0 : Time.now + wait.seconds;
            co.frame = frame;
            return true;
        }

        internal static void Destroy(Object o)
        {
            if (ReferenceEquals(o, null) || o.destroyed) return;
            Doom(o);
            doomed.Add(o);
        }

        static void Doom(Object o)
        {
            o.doomed = true;
            var g = o as GameObject;
            if (g != null) foreach (Transform t in g.transform.children) Doom(t.gameObject);
        }

        static void Kill(Object o)
        {
            if (o.destroyed) return;
            var g = o as GameObject;
            if (g == null)
            {
                var c = (Component)o;
                if (c.enabledCalled) { c.enabledCalled = false; Call(c, "OnDisable"); }
                if (c.awoken) Call(c, "OnDestroy");
                c.destroyed = true;
                c.owner.components.Remove(c);
                return;
            }
            foreach (Transform t in g.transform.children.ToArray()) Kill(t.gameObject);
            foreach (Component c in g.components.ToArray()) if (!(c is Transform)) Kill(c);
            if (g.transform.up != null) g.transform.up.children.Remove(g.transform);
            g.transform.destroyed = true;
            g.destroyed = true;
            objects.Remove(g);
        }

        /// <summary>A deep copy with its children and components; references into the copied tree point at the copy.</summary>
        internal static GameObject Instantiate(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            defer++;
            GameObject copy = Clone(original, map);
            copy.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                var from = pair.Key as Component;
                if (from == null || from is Transform) continue;
                for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                        f.SetValue(pair.Value, Remap(f.GetValue(from), map));
            }
            defer--;
            Refresh(copy);
            return copy;
        }

        static GameObject Clone(GameObject g, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(g.name) { activeSelf = g.activeSelf };
            map[g] = copy;
            map[g.transform] = copy.transform;
            copy.transform.CopyFrom(g.transform);
            foreach (Component c in g.components)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.owner = copy;
                var b = c as Behaviour;
                if (b != null) ((Behaviour)n).isEnabled = b.isEnabled;
                copy.components.Add(n);
                map[c] = n;
            }
            foreach (Transform t in g.transform.children)
            {
                GameObject child = Clone(t.gameObject, map);
                child.transform.up = copy.transform;
                copy.transform.children.Add(child.transform);
            }
            return copy;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            var o = value as Object;
            Object mapped;
            if (!ReferenceEquals(o, null)) return map.TryGetValue(o, out mapped) ? mapped : o;
            var array = value as Array;
            if (array != null)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            return value;
        }
    }

    public static class Time
    {
        internal static double now, real;
        public static float deltaTime { get; internal set; }
        public static float time { get { return (float)now; } }
        public static float realtimeSinceStartup { get { return (float)real; } }
        public static float timeScale { get; set; } = 1;
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        static KeyCode? down;

        /// <summary>Set by the host; it lasts one frame.</summary>
        public static int touchCount { get; set; }
        public static bool GetKeyDown(KeyCode key) { return down == key; }

        /// <summary>The host: the key goes down for the next frame.</summary>
        public static void SetKeyDown(KeyCode key) { down = key; }

        internal static void EndFrame()
        {
            down = null;
            touchCount = 0;
        }
    }

    public static class Application
    {
        internal static string pending;

        public static string loadedLevelName { get; internal set; } = "";
        public static string persistentDataPath { get; set; }
        /// <summary>
        /// This stub gives a fixed value, while Unity returns the identifier set for the built app.
        /// </summary>
        public static string bundleIdentifier { get { return "com.Company.ProductName"; } }

        /// <summary>The host: builds the named scene as its scene file would.</summary>
        public static Action<string> sceneBuilder;

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadLevel(string name) { pending = name; }

        /// <summary>
        /// In this stub the URL is only printed; Unity opens it in the device's browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("open " + url); }
    }

    /// <summary>Kept, as on the device, in one file in persistentDataPath: a line "key TAB i|s TAB value" each; read at first use, written on each set.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        static bool loaded;

        static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs"); } }

        static Dictionary<string, object> Prefs()
        {
            if (!loaded && System.IO.File.Exists(File))
            {
                foreach (string line in System.IO.File.ReadAllLines(File))
                {
                    string[] p = line.Split('\t');
                    prefs[p[0]] = p[1] == "i" ? int.Parse(p[2]) : (object)p[2];
                }
            }
            loaded = true;
            return prefs;
        }

        static void Set(string key, object value)
        {
            Prefs()[key] = value;
            var lines = new List<string>();
            foreach (KeyValuePair<string, object> p in prefs) lines.Add(p.Key + "\t" + (p.Value is int ? "i" : "s") + "\t" + p.Value);
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllLines(File, lines);
        }

        /// <summary>
        /// A key stored as a string makes this cast throw, while Unity's GetInt returns
        /// defaultValue for it; GetString has the same difference with an int.
        /// </summary>
        public static int GetInt(string key, int defaultValue) { object v; return Prefs().TryGetValue(key, out v) ? (int)v : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static string GetString(string key, string defaultValue) { object v; return Prefs().TryGetValue(key, out v) ? (string)v : defaultValue; }
        public static void SetString(string key, string value) { Set(key, value); }
        /// <summary>
        /// DeleteAll here clears only the copy in memory and leaves the file, so the next Get reads
        /// the old keys back from it. Unity removes them from storage too.
        /// </summary>
        public static void DeleteAll() { prefs.Clear(); loaded = false; }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    public static class Resources
    {
        internal static bool loading;
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        /// <summary>The host: makes the placeholder of a prefab; what it builds stays out of the scene.</summary>
        public static Func<string, Object> loader;

        /// <summary>A text file Resources/path.txt beside the program is a TextAsset; any other path asks the host's loader.</summary>
        public static Object Load(string path)
        {
            Object found;
            if (cache.TryGetValue(path, out found)) return found;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            if (File.Exists(file)) found = new TextAsset(File.ReadAllText(file));
            else if (loader != null)
            {
                loading = true;
                try { found = loader(path); }
                finally { loading = false; }
            }
            if (found != null) cache[path] = found;
            return found;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }

        public static void LogException(Exception e)
        {
            string trace = string.Join(Environment.NewLine, Array.FindAll(e.StackTrace.Split(Environment.NewLine), l => !l.TrimStart().StartsWith("at System.")));
            Console.WriteLine(e.GetType().Name + ": " + e.Message + Environment.NewLine + trace);
        }
    }

    public static class Screen
    {
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }
}
