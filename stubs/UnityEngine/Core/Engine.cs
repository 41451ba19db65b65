// Stand-in for the engine's player loop: the host's entry points (Reset, Boot, Frame, Run) and the Time values.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float fixedTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float timeSinceLevelLoad => time - Engine.levelLoadTime;
        public static int frameCount { get; internal set; }
    }

    public static class Engine
    {
        /// <summary>
        /// Each frame advances time by exactly this 1/30 second, scaled by Time.timeScale for
        /// Time.time and Time.deltaTime, whereas Unity measures each frame's real duration; so
        /// Run(1) always runs 30 frames however fast the host is.
        /// </summary>
        internal const double FrameTime = 1.0 / 30;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<(Object obj, float due)> destroyQueue = new List<(Object, float)>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        static readonly List<GameObject> pending = new List<GameObject>();
        static readonly HashSet<GameObject> pendingSet = new HashSet<GameObject>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static int buildDepth, assetDepth;
        internal static float levelLoadTime;
        static double now, unscaledNow, fixedNow;
        internal static Coroutine.Phase phase = Coroutine.Phase.Update;
        static string dataPath;

        internal class Invocation { public MonoBehaviour owner; public string method; public float due, repeat; }

        public static string DataPath
        {
            get
            {
                if (dataPath == null)
                    dataPath = Environment.GetEnvironmentVariable("GAME_DATA_DIR") is string d && d != "" ? d : Path.Combine(Directory.GetCurrentDirectory(), "data");
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set { dataPath = value; PlayerPrefs.Load(); }
        }

        public static IEnumerable<GameObject> AllObjects => Live().ToArray();
        internal static IEnumerable<GameObject> Live()
        {
            for (int i = 0; i < objects.Count; i++) if (!objects[i].destroyed) yield return objects[i];
        }

        // Stand-ins with state of their own reset with the engine.
        public static event Action Resetting;

        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
            objects.Clear(); behaviours.Clear(); destroyQueue.Clear(); invokes.Clear(); startQueue.Clear(); pending.Clear(); pendingSet.Clear();
            Coroutine.running.Clear();
            buildDepth = assetDepth = 0;
            Time.time = Time.deltaTime = Time.unscaledTime = Time.fixedTime = 0;
            now = unscaledNow = fixedNow = 0;
            Time.frameCount = 0; Time.timeScale = 1; Time.fixedDeltaTime = 0.02f; levelLoadTime = 0;
            Random.InitState(0); // each run draws the same numbers, as a fresh host does
            SceneManagement.SceneManager.Clear();
            Resources.Clear();
            Physics.Clear();
            Animator.Clear();
            Input.Clear();
            Application.Clear();
            Resetting?.Invoke();
            PlayerPrefs.Load();
        }

        // The assemblies beside the program count too: the game's scripts may not be loaded yet.
        public static void Boot()
        {
            // A test runner may load an assembly twice: the first is kept.
            var assemblies = AppDomain.CurrentDomain.GetAssemblies().GroupBy(a => a.GetName().Name).ToDictionary(g => g.Key, g => g.First());
            foreach (string file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                string name = Path.GetFileNameWithoutExtension(file);
                if (assemblies.ContainsKey(name) || name.StartsWith("System") || name.StartsWith("Microsoft")) continue;
                try { assemblies[name] = Assembly.Load(AssemblyName.GetAssemblyName(file)); } catch (Exception) { }
            }
            var calls = new List<MethodInfo>();
            foreach (Assembly a in assemblies.Values.Where(a => a.GetReferencedAssemblies().Any(r => r.Name == "UnityEngine")))
                foreach (Type t in a.GetTypes())
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute)) && m.GetParameters().Length == 0) calls.Add(m);
            // Every parameterless static method marked RuntimeInitializeOnLoadMethod is called
            // here, once and in reflection order, whatever load type its attribute names, whereas
            // Unity calls each at the point in startup its load type picks.
            foreach (MethodInfo m in calls) m.Invoke(null, null);
        }

        public static void Run(float seconds)
        {
            double end = unscaledNow + seconds - 1e-4;
            while (unscaledNow < end) Frame();
        }

        public static void Frame()
        {
            SceneManagement.SceneManager.LoadPending();
            Time.frameCount++;
            Time.unscaledTime = (float)(unscaledNow += FrameTime);
            Time.deltaTime = (float)FrameTime * Time.timeScale;
            Time.time = (float)(now += FrameTime * Time.timeScale);
            RunStarts();

            float frameTime = Time.time, frameDelta = Time.deltaTime;
            while (Time.timeScale > 0 && fixedNow + Time.fixedDeltaTime <= now + 1e-6)
            {
                Time.fixedTime = Time.time = (float)(fixedNow += Time.fixedDeltaTime);
                Time.deltaTime = Time.fixedDeltaTime;
                CallAll("FixedUpdate");
                Physics.Step();
                Coroutine.Step(Coroutine.Phase.Fixed);
            }
            Time.time = frameTime;
            Time.deltaTime = frameDelta;

            phase = Coroutine.Phase.Update;
            CallAll("Update");
            RunInvokes();
            Coroutine.Step(Coroutine.Phase.Update);
            Animator.Step();
            CallAll("LateUpdate");
            GUILayout.Labels.Clear();
            // OnGUI is called once per frame here, while Unity may call it several times per
            // frame, once for each GUI event such as layout and repaint.
            CallAll("OnGUI");
            Coroutine.Step(Coroutine.Phase.EndOfFrame);
            phase = Coroutine.Phase.Update;
            RunDestroys();
            Input.EndFrame();
            if (behaviours.Count > 64 && behaviours.Count(b => b.destroyed) > behaviours.Count / 2) behaviours.RemoveAll(b => b.destroyed);
            if (objects.Count > 64 && objects.Count(o => o.destroyed) > objects.Count / 2) objects.RemoveAll(o => o.destroyed);
        }

        static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                MonoBehaviour[] batch = startQueue.ToArray();
                startQueue.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    if (mb.started || !mb.onEnabled || mb.destroyed) continue;
                    mb.started = true;
                    if (Call(mb, "Start") is System.Collections.IEnumerator e) mb.StartCoroutine(e);
                }
            }
        }

        static void CallAll(string method)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && mb.onEnabled && !mb.destroyed) Call(mb, method);
        }

        static void RunInvokes()
        {
            for (int guard = 0; guard < 1000; guard++)
            {
                Invocation next = invokes.Where(i => i.due <= Time.time + 1e-5f).OrderBy(i => i.due).FirstOrDefault();
                if (next == null) return;
                if (next.repeat > 0) next.due += next.repeat; else invokes.Remove(next);
                if (!next.owner) { invokes.Remove(next); continue; }
                Call(next.owner, next.method);
            }
        }

        static void RunDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var due = destroyQueue.Where(d => d.due <= Time.time + 1e-5f).ToList();
                if (due.Count == 0) return;
                destroyQueue.RemoveAll(due.Contains);
                foreach (var d in due) DestroyNow(d.obj);
            }
        }

        // Calls a message method (private or inherited too); one without parameters takes any message.
        public static object Call(MonoBehaviour mb, string method, params object[] args)
        {
            MethodInfo m = Find(mb.GetType(), method, args.Length);
            if (m == null) return null;
            try { return m.Invoke(mb, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return null;
        }

        static MethodInfo Find(Type type, string name, int argCount)
        {
            if (methods.TryGetValue((type, name, argCount), out MethodInfo found)) return found;
            MethodInfo best = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && best == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.ContainsGenericParameters) continue;
                    int n = m.GetParameters().Length;
                    if (n == argCount) { best = m; break; }
                    if (n == 0) best = m;
                }
            return methods[(type, name, argCount)] = best;
        }

        // Calls a message on every active, enabled MonoBehaviour.
        public static void Broadcast(string method, params object[] args)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.onEnabled && !mb.destroyed) Call(mb, method, args);
        }

        // Runs a build; Awake/OnEnable of what it creates wait until the outermost build returns.
        internal static T Build<T>(Func<T> build, bool asset = false)
        {
            buildDepth++;
            if (asset) assetDepth++;
            try { return build(); }
            finally
            {
                if (asset) assetDepth--;
                if (--buildDepth == 0)
                    while (pending.Count > 0)
                    {
                        GameObject[] batch = pending.ToArray();
                        pending.Clear();
                        pendingSet.Clear();
                        foreach (GameObject go in batch) Refresh(go);
                    }
            }
        }

        // Calls Awake/OnEnable/OnDisable as the object's (and children's) activity requires.
        internal static void Refresh(GameObject go)
        {
            if (go.isAsset || go.destroyed) return;
            if (buildDepth > 0) { if (pendingSet.Add(go)) pending.Add(go); return; }
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                bool active = go.activeInHierarchy;
                if (active && !mb.awoken) { mb.awoken = true; Call(mb, "Awake"); if (mb.destroyed) continue; active = go.activeInHierarchy; }
                bool want = active && mb.isEnabled;
                if (want && !mb.onEnabled)
                {
                    mb.onEnabled = true;
                    if (!mb.started) startQueue.Add(mb);
                    Call(mb, "OnEnable");
                }
                else if (!want && mb.onEnabled)
                {
                    mb.onEnabled = false;
                    Call(mb, "OnDisable");
                }
                if (!go.activeInHierarchy) mb.StopAllCoroutines();
            }
            foreach (Transform child in go.transform.children.ToArray()) Refresh(child.gameObject);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                if (go.dying) return;
                go.dying = true;
                Retire(go);
                go.transform.parentT?.children.Remove(go.transform);
                MarkDestroyed(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb) Retire(mb);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Retire(GameObject go)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray()) Retire(mb);
            foreach (Transform child in go.transform.children.ToArray()) Retire(child.gameObject);
        }

        static void Retire(MonoBehaviour mb)
        {
            if (mb.destroyed || mb.retired) return;
            mb.retired = true;
            if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
            mb.StopAllCoroutines();
            mb.CancelInvoke();
            if (mb.awoken) Call(mb, "OnDestroy");
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
            foreach (Component c in go.components) c.destroyed = true;
            go.destroyed = true;
        }
    }
}
