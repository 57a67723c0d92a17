// Stand-in for the Unity engine (UnityEngine): the player loop, scenes, time, input, saved data and
// logging, written from the game's own calls. Engine is the part the start (host/) drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;
        public static readonly List<string> log = new List<string>();
        public static bool quit;
        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<Object> destroyQueue = new List<Object>();
        internal static List<Coroutine> routines = new List<Coroutine>();
        internal static Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static string activeScene = string.Empty, pendingScene;
        internal static double time;
        internal static int frame;
        internal static bool building;
        static GameObject pointerTarget;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static void Register(string scene, Action builder) { builders[scene] = builder; }

        // A clean engine: no objects, time 0, saved data read from the given file.
        public static void Reset(string prefsFile)
        {
            foreach (GameObject go in roots.ToArray())
                DestroyTree(go, true);
            destroyQueue.Clear(); routines.Clear(); log.Clear();
            activeScene = string.Empty; pendingScene = null; time = 0; frame = 0; quit = false;
            Time.timeScale = 1; Input.mousePosition = Vector3.zero; Input.keysUp.Clear(); pointerTarget = null;
            PlayerPrefs.Load(prefsFile);
            SkillzCrossPlatform.Reset();
            AppLovin.Reset();
        }

        // Makes an object a prefab: kept out of the scene, it never wakes and is not found.
        public static T Prefab<T>(T obj) where T : Object
        {
            GameObject go = obj as GameObject ?? ((Component)(Object)obj).gameObject;
            go.prefab = true;
            roots.Remove(go);
            return obj;
        }

        public static void Write(object message)
        {
            string line = message == null ? "Null" : message.ToString();
            log.Add(line);
            Console.WriteLine(line);
        }

        // ---------- the player loop ----------

        public static void Frame()
        {
            frame++;
            // Each frame adds a fixed 1/60 s times timeScale to game time, unlike Unity, which
            // advances by the measured frame time; at timeScale 0 time stands still in both.
            time += FrameTime * Time.timeScale;
            List<MonoBehaviour> behaviours = ActiveBehaviours(true);
            foreach (MonoBehaviour b in behaviours)
                if (!b.started && Running(b))
                {
                    b.started = true;
                    object result = Send(b, "Start");
                    if (result is IEnumerator routine)
                        Run(b, routine, null);
                }
            // FixedUpdate runs once per frame here, just before Update, whereas Unity runs it on
            // its own fixed timestep, zero or more times a frame.
            foreach (MonoBehaviour b in behaviours)
                if (Running(b))
                    Send(b, "FixedUpdate");
            foreach (MonoBehaviour b in behaviours)
                if (Running(b))
                    Send(b, "Update");
            foreach (Coroutine routine in routines.ToArray())
            {
                if (routine.done || routine.owner == null)
                    routine.done = true;
                else if (frame >= routine.resumeFrame && time + 1e-6 >= routine.resumeTime)
                    Step(routine);
            }
            routines.RemoveAll(r => r.done);
            Input.keysUp.Clear();
            EndOfFrame();
        }

        public static void Wait(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames && !quit; i++)
                Frame();
        }

        static bool Running(MonoBehaviour b)
        {
            return b.enabled && !b.destroyed && b.gameObject.activeInHierarchy;
        }

        static void EndOfFrame()
        {
            while (destroyQueue.Count > 0)
            {
                version++;
                Object obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (obj is GameObject go)
                    DestroyTree(go, true);
                else if (obj is Component c && !c.destroyed)
                {
                    c.gameObject.components.Remove(c);
                    c.destroyed = true;
                    StopRoutines(c);
                }
            }
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                foreach (GameObject go in roots.ToArray())
                    if (!go.keep)
                        DestroyTree(go, true);
                activeScene = scene;
                building = true;
                builders[scene]();
                building = false;
                foreach (GameObject go in roots.ToArray())
                    Refresh(go);
            }
        }

        static void DestroyTree(GameObject go, bool detach)
        {
            if (go.destroyed)
                return;
            if (detach)
            {
                Transform parent = go.transform.parentTransform;
                if (parent != null)
                    parent.children.Remove(go.transform);
                else
                    roots.Remove(go);
            }
            go.destroyed = true;
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                StopRoutines(c);
            }
            foreach (Transform child in go.transform.children)
                DestroyTree(child.gameObject, false);
        }

        // ---------- life cycle ----------

        // Wakes what has just become active (Awake once, then OnEnable) and stops the coroutines of
        // what has just become inactive, down the whole tree.
        internal static void Refresh(GameObject go)
        {
            version++;
            if (building)
                return;
            bool active = go.activeInHierarchy;
            if (active && !go.wasActive)
            {
                go.wasActive = true;
                foreach (Component c in go.components.ToArray())
                    if (go.activeInHierarchy)
                        Wake(c);
            }
            else if (!active && go.wasActive)
            {
                // No OnDisable is sent, unlike Unity, which calls it on enabled behaviours that go
                // inactive; here only their coroutines stop.
                go.wasActive = false;
                foreach (Component c in go.components)
                    StopRoutines(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
                Refresh(child.gameObject);
        }

        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour b))
                return;
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && b.gameObject.activeInHierarchy)
                Send(b, "OnEnable");
        }

        static void StopRoutines(Component c)
        {
            foreach (Coroutine routine in routines)
                if (routine.owner == c)
                    routine.done = true;
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            (Type, string) key = (type, name);
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name);
                methods[key] = method;
            }
            return method;
        }

        // Calls a message method (Awake, Update, ...) when the behaviour has one.
        internal static object Send(MonoBehaviour b, string message, params object[] args)
        {
            MethodInfo method = FindMethod(b.GetType(), message);
            if (method == null || method.GetParameters().Length != args.Length)
                return null;
            try
            {
                return method.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                // Rethrows the script's own exception, so it ends the frame and reaches the
                // caller; Unity logs such an exception and goes on calling other scripts.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        internal static Coroutine Run(MonoBehaviour owner, IEnumerator body, string name)
        {
            Coroutine routine = new Coroutine { owner = owner, body = body, name = name };
            routines.Add(routine);
            Step(routine);
            return routine;
        }

        static void Step(Coroutine routine)
        {
            if (!routine.body.MoveNext())
            {
                routine.done = true;
                return;
            }
            routine.resumeFrame = frame + 1;
            // A WaitForSeconds yield waits that many scaled seconds; every other yielded value, a
            // Coroutine included, resumes next frame, where Unity would wait for that coroutine to
            // finish.
            routine.resumeTime = routine.body.Current is WaitForSeconds wait ? time + wait.seconds : 0;
        }

        internal static List<GameObject> SceneObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject root in roots)
                Tree(root, list);
            return list;
        }

        static void Tree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.transform.children)
                Tree(child.gameObject, list);
        }

        static readonly Dictionary<Type, bool> looping = new Dictionary<Type, bool>();
        internal static int version;
        static int loopVersion = -1;
        static List<MonoBehaviour> loopList;

        // The active behaviours; with loopOnly, those that have yet to start or have an update.
        static List<MonoBehaviour> ActiveBehaviours(bool loopOnly)
        {
            if (loopOnly && loopVersion == version)
                return loopList;
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in SceneObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is MonoBehaviour b && (!loopOnly || !b.started || Loops(b.GetType())))
                            list.Add(b);
            if (loopOnly)
            {
                loopList = list;
                loopVersion = version;
            }
            return list;
        }

        static bool Loops(Type type)
        {
            if (!looping.TryGetValue(type, out bool loops))
                looping[type] = loops = FindMethod(type, "FixedUpdate") != null || FindMethod(type, "Update") != null;
            return loops;
        }

        // ---------- what the start's typed commands do ----------

        public static bool Click(string name)
        {
            foreach (GameObject go in SceneObjects())
            {
                UI.Button button = go.GetComponent<UI.Button>();
                if (go.name == name && go.activeInHierarchy && button != null && button.enabled)
                {
                    button.onClick.Invoke();
                    Frame();
                    return true;
                }
            }
            Frame();
            return false;
        }

        // The pointer goes to the active object drawn last whose rectangle holds the point.
        public static void PointerDown(float x, float y)
        {
            Input.mousePosition = new Vector3(x, y, 0);
            pointerTarget = null;
            foreach (GameObject go in SceneObjects())
            {
                RectTransform rect = (RectTransform)go.transform;
                Vector3 p = rect.position;
                float left = p.x - rect.sizeDelta.x * rect.pivot.x, bottom = p.y - rect.sizeDelta.y * rect.pivot.y;
                if (go.activeInHierarchy && go.GetComponent<EventSystems.IPointerDownHandler>() != null
                    && x >= left && x <= left + rect.sizeDelta.x && y >= bottom && y <= bottom + rect.sizeDelta.y)
                    pointerTarget = go;
            }
            if (pointerTarget != null)
                foreach (EventSystems.IPointerDownHandler handler in pointerTarget.components.OfType<EventSystems.IPointerDownHandler>().ToArray())
                    handler.OnPointerDown(new EventSystems.PointerEventData());
            Frame();
        }

        public static void PointerMove(float x, float y)
        {
            Input.mousePosition = new Vector3(x, y, 0);
            Frame();
        }

        public static void PointerUp()
        {
            if (pointerTarget != null && !pointerTarget.destroyed)
                foreach (EventSystems.IPointerUpHandler handler in pointerTarget.components.OfType<EventSystems.IPointerUpHandler>().ToArray())
                    handler.OnPointerUp(new EventSystems.PointerEventData());
            pointerTarget = null;
            Frame();
        }

        public static void KeyUp(KeyCode key)
        {
            Input.keysUp.Add(key);
            Frame();
        }

        // OnApplicationPause or OnApplicationFocus to every active behaviour.
        public static void SendToAll(string message, bool value)
        {
            foreach (MonoBehaviour b in ActiveBehaviours(false))
                if (Running(b))
                    Send(b, message, value);
            Frame();
        }

        // What the screen shows, in drawing order.
        public static List<string> Look()
        {
            List<string> lines = new List<string>();
            foreach (GameObject go in SceneObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                Vector3 p = go.transform.position;
                string where = " at (" + Math.Round(p.x) + ", " + Math.Round(p.y) + ")";
                foreach (UI.Graphic g in go.components.OfType<UI.Graphic>())
                {
                    if (!g.enabled)
                        continue;
                    string shown = g is UI.Text text ? "\"" + text.text + "\"" : "[" + (((UI.Image)g).sprite == null ? "none" : ((UI.Image)g).sprite.name) + "]";
                    lines.Add(go.name + " " + shown + where + (g.alpha < 1 ? " alpha " + g.alpha.ToString("0.0") : string.Empty));
                }
            }
            return lines;
        }
    }

    public struct Scene
    {
        public string name;
    }

    namespace SceneManagement
    {
        public static class SceneManager
        {
            // Loads at the end of the frame.
            public static void LoadScene(string sceneName)
            {
                Engine.pendingScene = sceneName;
            }

            public static Scene GetActiveScene()
            {
                return new Scene { name = Engine.activeScene };
            }
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float time { get { return (float)Engine.time; } }
        /// <summary>
        /// A fixed frame length times timeScale, not the measured real time between frames as in
        /// Unity.
        /// </summary>
        public static float deltaTime { get { return Engine.FrameTime * timeScale; } }
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        internal static HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
    }

    public enum RuntimePlatform { LinuxPlayer, Android }

    public static class Application
    {
        public static bool runInBackground;
        public static int targetFrameRate;
        /// <summary>
        /// Always LinuxPlayer, whatever machine runs it; Unity reports the real platform.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        /// <summary>
        /// Only logs the address; Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Open URL: " + url); }

        public static void Quit()
        {
            Debug.Log("Application quits");
            PlayerPrefs.Save();
            Engine.quit = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Write(message); }
        public static void LogWarning(object message) { Engine.Write("Warning: " + message); }
        public static void LogError(object message) { Engine.Write("Error: " + message); }
    }

    // Saved data in a file of "key=value" lines, written on Save and when the game quits.
    public static class PlayerPrefs
    {
        /// <summary>
        /// Holds integers only; Unity's PlayerPrefs also store floats and strings.
        /// </summary>
        static Dictionary<string, int> values = new Dictionary<string, int>();
        static string file;

        internal static void Load(string path)
        {
            file = path;
            values.Clear();
            if (File.Exists(path))
                foreach (string line in File.ReadAllLines(path))
                {
                    int at = line.LastIndexOf('=');
                    if (at > 0)
                        values[line.Substring(0, at)] = int.Parse(line.Substring(at + 1));
                }
        }

        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out int v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }

        public static void Save()
        {
            File.WriteAllLines(file, values.Select(pair => pair.Key + "=" + pair.Value));
        }
    }

    public static class Resources
    {
        // Loads Resources/<path>.png shipped beside the program; null when there is none.
        public static T Load<T>(string path) where T : Object, new()
        {
            // Only checks that a png exists beside the program and returns an empty object named
            // after the path's last part; Unity loads the asset's data from the built Resources.
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
            if (!File.Exists(file))
                return null;
            return new T { name = Path.GetFileName(path) };
        }
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        public static int Range(int min, int max) { return generator.Next(min, max); }
    }

    public static class Mathf
    {
        public static float Abs(float f) { return Math.Abs(f); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Math.Max(0, Math.Min(1, t)); }

        public static float PingPong(float t, float length)
        {
            float m = t % (length * 2);
            return length - Math.Abs(m - length);
        }
    }
}
