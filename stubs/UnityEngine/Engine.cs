// Stand-in for the Unity engine's runtime (no engine here): scene loading, the component lifecycle,
// frames, Invoke timers and coroutines, plus the calls that the host and the tests drive it with.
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
        class Timer { public MonoBehaviour owner; public string method; public double due; public float repeat; }
        class Routine { public MonoBehaviour owner; public Stack<IEnumerator> stack = new Stack<IEnumerator>(); public int wait; public double wakeAt; public long frame; }
        const int NextFrame = 0, Seconds = 1, EndOfFrame = 2;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> pendingAwake = new List<Component>();
        static readonly List<Timer> timers = new List<Timer>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly HashSet<KeyCode> nextKeys = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static bool building, buildingPrefab;
        static string pendingScene;
        internal static double now;
        internal static long frame;

        /// <summary>Every line that the engine and the stand-ins report: Debug.Log, scene loads, dialogs...</summary>
        public static event Action<string> Printed;
        /// <summary>Once a frame, after the scripts' Update: tweens and motions advance here.</summary>
        public static event Action FrameUpdate;
        /// <summary>Raised by Reset, so stand-ins with static state start afresh.</summary>
        public static event Action Resetting;

        public static string ActiveScene { get; private set; } = "";
        public static bool QuitRequested { get; internal set; }
        public static int Errors { get; private set; }
        public static WebCamDevice[] Cameras = DefaultCameras();

        static WebCamDevice[] DefaultCameras()
        {
            return new[] { new WebCamDevice("Back Camera", false, 1280, 720), new WebCamDevice("Front Camera", true, 640, 480) };
        }

        public static void Report(string line) { if (Printed != null) Printed(line); }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }
        public static void RegisterPrefab(string path, Func<GameObject> build) { prefabBuilders[path] = build; prefabs.Remove(path); }
        public static void PressKey(KeyCode key) { nextKeys.Add(key); }
        public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }
        public static IEnumerable<GameObject> SceneObjects { get { return objects.ToArray(); } }

        /// <summary>Destroys the scene and every timer and coroutine, and puts the device back as new.</summary>
        public static void Reset()
        {
            foreach (var go in objects.Where(o => o.transform.parent == null).ToArray()) DestroyNow(go);
            objects.Clear(); pendingAwake.Clear(); timers.Clear(); routines.Clear(); keys.Clear(); nextKeys.Clear();
            pendingScene = null; ActiveScene = ""; QuitRequested = false; Errors = 0;
            now = 0; frame = 0; Time.deltaTime = 0;
            SetScreen(1080, 1920);
            Cameras = DefaultCameras();
            if (Resetting != null) Resetting();
        }

        internal static void Register(GameObject go)
        {
            if (buildingPrefab) go.isPrefab = true;
            else objects.Add(go);
        }

        internal static void Added(Component c)
        {
            // Awake is sent here even when the game object is inactive, whereas Unity holds Awake
            // back until the object first becomes active.
            if (c.gameObject.isPrefab) return;
            if (building) pendingAwake.Add(c);
            else Call(c, "Awake");
        }

        internal static IEnumerable<Component> AllComponents()
        {
            return objects.ToArray().SelectMany(o => o.components.ToArray()).Where(c => !c.destroyed);
        }

        internal static void LoadScene(string name) { pendingScene = name; }

        /// <summary>Runs one frame: Start, Update, tweens, Invoke timers, coroutines, end of frame, then a queued scene load.</summary>
        public static void Step(float deltaTime = 1f / 30)
        {
            frame++;
            now += deltaTime;
            Time.deltaTime = deltaTime;
            keys.Clear();
            keys.UnionWith(nextKeys);
            nextKeys.Clear();

            var live = AllComponents().OfType<MonoBehaviour>().Where(b => b.enabled && b.gameObject.activeInHierarchy).ToArray();
            // Only Start and Update get a per-frame pass here. Unity's OnEnable, OnDisable,
            // LateUpdate and FixedUpdate messages have no pass in this stub.
            foreach (var b in live.Where(b => !b.started)) { b.started = true; Call(b, "Start"); }
            foreach (var b in live) if (!b.destroyed && b.gameObject.activeInHierarchy) Call(b, "Update");
            if (FrameUpdate != null) Guard(FrameUpdate);

            foreach (var t in timers.Where(t => t.due <= now + 1e-6).OrderBy(t => t.due).ToArray())
            {
                if (t.owner.destroyed) { timers.Remove(t); continue; }
                if (t.repeat > 0) t.due += t.repeat; else timers.Remove(t);
                Call(t.owner, t.method);
            }
            // Routines of inactive game objects keep running here, unlike Unity, which stops a
            // coroutine when its game object is deactivated.
            foreach (var r in routines.Where(r => r.frame < frame && (r.wait == NextFrame || (r.wait == Seconds && r.wakeAt <= now + 1e-6))).ToArray())
                Advance(r);
            foreach (var r in routines.Where(r => r.wait == EndOfFrame).ToArray())
                Advance(r);
            keys.Clear();

            if (pendingScene != null) Load();
        }

        public static void Run(float seconds, float deltaTime = 1f / 30)
        {
            for (double end = now + seconds - 1e-6; now < end && !QuitRequested;) Step(deltaTime);
        }

        static void Load()
        {
            var name = pendingScene;
            pendingScene = null;
            Action build;
            if (!scenes.TryGetValue(name, out build)) { Report("[error] no scene named " + name); return; }
            foreach (var go in objects.Where(o => o.transform.parent == null).ToArray()) DestroyNow(go);
            objects.Clear(); timers.Clear(); routines.Clear(); pendingAwake.Clear();
            ActiveScene = name;
            Report("[scene] " + name);
            building = true;
            try { Guard(build); }
            finally { building = false; }
            var awake = pendingAwake.ToArray();
            pendingAwake.Clear();
            foreach (var c in awake) if (!c.destroyed) Call(c, "Awake");
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            var go = obj as GameObject;
            if (go != null)
            {
                foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToArray()) DestroyNow(c);
                go.destroyed = true;
                go.transform.SetParent(null);
                objects.Remove(go);
                return;
            }
            var comp = obj as Component;
            obj.destroyed = true;
            if (!ReferenceEquals(comp, null))
            {
                // OnDestroy is sent to every destroyed script here, while Unity sends it only to
                // objects that have been active.
                if (comp is MonoBehaviour) Call(comp, "OnDestroy");
                timers.RemoveAll(t => t.owner == (object)comp);
                routines.RemoveAll(r => r.owner == (object)comp);
                if (!(comp is Transform)) comp.gameObject.components.Remove(comp);
            }
        }

        /// <summary>Copies a game object and its children; references inside the copied tree point at the copies.</summary>
        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<object, object>();
            var wasBuilding = buildingPrefab;
            buildingPrefab = false;
            var copy = CloneTree(original, map);
            buildingPrefab = wasBuilding;
            var copies = map.Values.OfType<Component>().Where(c => !(c is Transform)).ToArray();
            foreach (var c in copies)
                for (var type = c.GetType(); type != typeof(Component); type = type.BaseType)
                    foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Every UnityEvent field gets a fresh, empty event, so its listeners are
                        // dropped. Unity's Instantiate copies the persistent listeners set in the
                        // inspector.
                        var value = f.GetValue(c);
                        object mapped;
                        if (value != null && map.TryGetValue(value, out mapped)) f.SetValue(c, mapped);
                        else if (value is Events.UnityEventBase) f.SetValue(c, Activator.CreateInstance(value.GetType()));
                    }
            foreach (var c in copies) Added(c);
            return copy;
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            // The copy keeps the source's name, whereas Unity's Instantiate appends "(Clone)".
            var go = new GameObject(source.name);
            go.SetActive(source.activeSelf);
            map[source] = go;
            map[source.transform] = go.transform;
            var from = (RectTransform)source.transform;
            var to = (RectTransform)go.transform;
            to.localPosition = from.localPosition; to.localScale = from.localScale; to.rotation = from.rotation;
            to.sizeDelta = from.sizeDelta; to.anchorMin = from.anchorMin; to.anchorMax = from.anchorMax; to.pivot = from.pivot;
            foreach (var child in source.transform.children) CloneTree(child.gameObject, map).transform.SetParent(go.transform);
            foreach (var c in source.components.Skip(1))
            {
                var cc = (Component)c.ShallowCopy();
                cc.gameObject = go;
                var mb = cc as MonoBehaviour;
                if (mb != null) mb.started = false;
                go.components.Add(cc);
                map[c] = cc;
            }
            return go;
        }

        internal static GameObject Prefab(string path)
        {
            GameObject prefab;
            Func<GameObject> build;
            if (prefabs.TryGetValue(path, out prefab)) return prefab;
            if (!prefabBuilders.TryGetValue(path, out build)) return null;
            buildingPrefab = true;
            try { prefab = build(); }
            finally { buildingPrefab = false; }
            return prefabs[path] = prefab;
        }

        internal static void AddTimer(MonoBehaviour owner, string method, float delay, float repeat)
        {
            timers.Add(new Timer { owner = owner, method = method, due = now + delay, repeat = repeat });
        }

        internal static void CancelTimers(MonoBehaviour owner) { timers.RemoveAll(t => t.owner == (object)owner); }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            var r = new Routine { owner = owner };
            r.stack.Push(routine);
            routines.Add(r);
            Advance(r);
            return new Coroutine();
        }

        static void Advance(Routine r)
        {
            try
            {
                while (r.stack.Count > 0)
                {
                    var top = r.stack.Peek();
                    if (!top.MoveNext()) { r.stack.Pop(); continue; }
                    var y = top.Current;
                    var nested = y as IEnumerator;
                    if (nested != null) { r.stack.Push(nested); continue; }
                    r.frame = frame;
                    // A yielded Coroutine falls through to the next-frame wait and resumes one
                    // frame later. Unity resumes only once that coroutine has finished.
                    var seconds = y as WaitForSeconds;
                    if (seconds != null) { r.wait = Seconds; r.wakeAt = now + seconds.seconds; }
                    else r.wait = y is WaitForEndOfFrame ? EndOfFrame : NextFrame;
                    return;
                }
            }
            catch (Exception e) { Fail(e); }
            routines.Remove(r);
        }

        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        /// <summary>Calls a script's parameterless method by name, as the engine does for messages and Invoke.</summary>
        internal static void Call(Component target, string method)
        {
            var key = target.GetType().FullName + "." + method;
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                for (var type = target.GetType(); m == null && type != null; type = type.BaseType)
                    m = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = m;
            }
            // A message declared as IEnumerator, such as IEnumerator Start, is invoked and its
            // iterator discarded, so its body never runs. Unity starts it as a coroutine.
            if (m != null) Guard(() => m.Invoke(target, null));
        }

        /// <summary>As in the engine, an exception in one script is reported and the frame goes on.</summary>
        static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Fail(e); }
        }

        static void Fail(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Errors++;
            Report("[exception] " + e.GetType().Name + ": " + e.Message + " " + (e.StackTrace ?? "").Split('\n').FirstOrDefault()?.Trim());
        }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get { return (float)Engine.now; } }
    }

    public enum KeyCode { None, Escape, Return, Space, Backspace }

    public static class Input
    {
        /// <summary>A key that the host pressed, seen during the one frame that follows.</summary>
        public static bool GetKeyDown(KeyCode key) { return Engine.keys.Contains(key); }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1080;
        public static int height { get; internal set; } = 1920;
    }

    public static class Application
    {
        /// <summary>
        /// A fixed string here, whereas Unity returns the version set in the player settings.
        /// </summary>
        public static string version { get { return "1.1.0"; } }
        /// <summary>
        /// Settable here and a temp folder by default, whereas Unity's property is read-only and
        /// points at the platform's per-app data folder.
        /// </summary>
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "camera-prank-data");
        public static void Quit()
        {
            // The process keeps running here: the call only sets QuitRequested, which stops Run,
            // and reports a line. A Unity player would close.
            Engine.QuitRequested = true;
            Engine.Report("[quit] the application quits");
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Report("[log] " + message); }
    }

    public static class Resources
    {
        /// <summary>Prefabs are the ones the host registered under their path.</summary>
        public static Object Load(string path) { return Engine.Prefab(path); }
    }

    /// <summary>No network here: every download gives a blank placeholder picture.</summary>
    public class WWW : IDisposable
    {
        public readonly string url;
        public WWW(string url) { this.url = url; }
        public Texture2D texture { get { var t = new Texture2D(360, 200); t.SetPixels32(new Color32[360 * 200]); return t; } }
        public void LoadImageIntoTexture(Texture2D tex) { var t = texture; tex.Resize(t.width, t.height); tex.SetPixels32(t.GetPixels32()); }
        public void Dispose() { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        /// <summary>The load happens at the end of the current frame, as in the engine.</summary>
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
        public static Scene GetActiveScene() { return new Scene { name = Engine.ActiveScene }; }
    }
}
