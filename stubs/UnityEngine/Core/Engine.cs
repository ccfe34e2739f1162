// Stand-in for the Unity player loop: the host's side of the engine (frames, scenes, messages, destroys, log).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame advances game time by exactly this amount; unlike Unity there is no real
        /// clock, so Engine.Now and all waits move only when Step runs.
        /// </summary>
        public const float FrameSeconds = 1f / 30f;
        internal static readonly List<GameObject> objects = new();
        internal static readonly List<MonoBehaviour> behaviours = new();
        static readonly List<Coroutine> routines = new();
        static readonly List<Object> doomed = new();
        static readonly Dictionary<string, Action> scenes = new();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new();
        internal static string pendingScene;
        static int building;
        internal static int frame;
        internal static Touch[] touches = { }, nextTouches = { };
        internal static HashSet<KeyCode> keys = new(), nextKeys = new();
        internal static int width = 1080, height = 1920;
        internal static double Now => frame / 30.0;

        public static event Action FrameTick;
        public static event Action OnReset;
        public static event Action<bool> ApplicationPaused;
        public static bool QuitRequested { get; internal set; }
        public static List<string> Log { get; } = new();

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        public static void Build(Action action)
        {
            building++;
            try { action(); }
            finally
            {
                if (--building == 0)
                    for (var i = 0; i < behaviours.Count; i++)
                        if (!behaviours[i].awoken) Sync(behaviours[i]);
            }
        }

        public static GameObject CreatePrefab(string name)
        {
            var g = new GameObject(name);
            g.asset = true;
            return g;
        }

        public static void Step()
        {
            if (pendingScene != null) LoadPending();
            Flush();
            frame++;
            // Touches and keys fed in before Step are visible for exactly that one frame and are
            // cleared at its end, unlike Unity's input, which follows device state, so a key held
            // across frames has to be pressed again for each one.
            touches = nextTouches; nextTouches = new Touch[0];
            (keys, nextKeys) = (nextKeys, keys);
            for (var i = 0; i < behaviours.Count; i++)
            {
                var m = behaviours[i];
                if (m.started || !m.enabledCalled || m.destroyed) continue;
                m.started = true;
                if (Call(m, "Start") is IEnumerator e) m.StartCoroutine(e);
            }
            Message("Update");
            RunCoroutines(false);
            FrameTick?.Invoke();
            Message("LateUpdate");
            // Animators advance after LateUpdate and fire their single end-of-state event there,
            // whereas Unity evaluates animation between Update and LateUpdate.
            foreach (var a in Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Animator>()).ToArray()) a.Tick();
            RunCoroutines(true);
            Flush();
            touches = new Touch[0];
            keys.Clear();
        }

        public static void Step(int frames)
        {
            for (var i = 0; i < frames; i++) Step();
        }

        public static void Wait(float seconds) => Step((int)Math.Round(seconds / FrameSeconds));

        public static void SetTouches(params Touch[] touches) => nextTouches = touches;
        public static void PressKey(KeyCode key) => nextKeys.Add(key);
        public static void SetScreen(int width, int height) => (Engine.width, Engine.height) = (width, height);

        public static void Pause(bool paused)
        {
            foreach (var m in Running()) Call(m, "OnApplicationPause", paused);
            ApplicationPaused?.Invoke(paused);
        }

        public static void Write(string line) => Log.Add(line);

        public static IEnumerable<GameObject> AllObjects() => Live().ToArray();

        public static void Reset()
        {
            foreach (var g in objects.ToArray())
                if (g.transform.parentT is null) DestroyNow(g);
            objects.Clear(); behaviours.Clear(); routines.Clear(); doomed.Clear(); scenes.Clear(); Log.Clear();
            pendingScene = null; SceneManager.active = ""; building = frame = 0;
            touches = nextTouches = new Touch[0]; keys.Clear(); nextKeys.Clear();
            (width, height) = (1080, 1920);
            QuitRequested = false; Input.multiTouchEnabled = true; Application.targetFrameRate = -1;
            OnReset?.Invoke();
        }

        internal static IEnumerable<GameObject> Live() => objects.Where(g => !g.destroyed && !g.transform.root.gameObject.asset);

        internal static MonoBehaviour[] Running() => behaviours.Where(m => m.enabledCalled && !m.destroyed).ToArray();

        static void LoadPending()
        {
            var name = pendingScene;
            pendingScene = null;
            if (!scenes.TryGetValue(name, out var build))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been registered");
                return;
            }
            foreach (var g in Live().Where(g => g.transform.parentT is null && !g.keep).ToArray()) DestroyNow(g);
            Purge();
            SceneManager.active = name;
            Build(build);
            SceneManager.Loaded();
        }

        static void Flush()
        {
            while (doomed.Count > 0)
            {
                var list = doomed.ToArray();
                doomed.Clear();
                foreach (var o in list) DestroyNow(o);
            }
            Purge();
        }

        static void Purge()
        {
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(m => m.destroyed);
        }

        static void Message(string name)
        {
            for (int i = 0, n = behaviours.Count; i < n; i++)
            {
                var m = behaviours[i];
                if (m.started && m.enabledCalled && !m.destroyed) Call(m, name);
            }
        }

        internal static MethodInfo Method(Type t, string name, int argc)
        {
            if (methods.TryGetValue((t, name), out var mi)) return mi;
            for (var b = t; b != null && mi == null; b = b.BaseType)
                mi = b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc);
            return methods[(t, name)] = mi;
        }

        internal static object Invoke(MethodInfo mi, object target, params object[] args)
        {
            try { return mi?.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal static object Call(MonoBehaviour m, string name, params object[] args) => Invoke(Method(m.GetType(), name, args.Length), m, args);

        // Brings a behaviour's Awake/OnEnable/OnDisable state in line with its object's activity.
        internal static void Sync(MonoBehaviour m)
        {
            if (m.destroyed) return;
            var active = m.go.activeInHierarchy;
            if (!active) StopCoroutines(m);
            else if (!m.awoken)
            {
                // Awake is held back while any Build is running; the outermost Build then awakens
                // all pending behaviours together, much as a Unity scene load awakens its objects
                // only after they all exist.
                if (building > 0) return;
                m.awoken = true;
                Call(m, "Awake");
                active = m.go.activeInHierarchy;
            }
            var want = active && m.on && m.awoken && !m.destroyed;
            if (want == m.enabledCalled) return;
            m.enabledCalled = want;
            Call(m, want ? "OnEnable" : "OnDisable");
        }

        internal static void SyncTree(GameObject g)
        {
            foreach (var x in g.Tree())
                foreach (var m in x.components.OfType<MonoBehaviour>().ToArray()) Sync(m);
        }

        internal static void QueueDestroy(Object o)
        {
            if (!doomed.Contains(o)) doomed.Add(o);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed || o is Transform) return;
            var tree = o is GameObject g ? g.Tree().ToList() : new List<GameObject>();
            var ms = o is MonoBehaviour b ? new List<MonoBehaviour> { b } : tree.SelectMany(x => x.components.OfType<MonoBehaviour>()).ToList();
            foreach (var m in ms)
            {
                StopCoroutines(m);
                if (!m.enabledCalled) continue;
                m.enabledCalled = false;
                Call(m, "OnDisable");
            }
            foreach (var m in ms)
                if (m.awoken) Call(m, "OnDestroy");
            foreach (var x in tree)
            {
                x.destroyed = true;
                x.components.ForEach(c => c.destroyed = true);
            }
            if (tree.Count > 0) tree[0].transform.Attach(null);
            if (o is Component c) c.go.components.Remove(c);
            o.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour m, IEnumerator routine)
        {
            if (!m.go.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{m.name}' is inactive!");
                return null;
            }
            var c = new Coroutine(m, routine);
            routines.Add(c);
            c.Resume();
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour m)
        {
            foreach (var c in routines)
                if (ReferenceEquals(c.owner, m)) c.done = true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in routines.ToArray())
                if (!c.done && c.Ready(endOfFrame)) c.Resume();
            routines.RemoveAll(c => c.done);
        }
    }
}
