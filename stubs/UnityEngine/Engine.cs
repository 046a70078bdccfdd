// Stand-in for the Unity engine's player loop: not Unity. It keeps the scene's objects, runs the
// scripts' messages each frame (Start, FixedUpdate, Update, coroutines, Invoke, LateUpdate),
// clones hierarchies for Instantiate, destroys objects and loads scenes. The host drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        /// <summary>
        /// Each frame moves game time by this fixed step (then scaled by timeScale), unlike Unity,
        /// where a frame's time follows the real time it took.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<GameObject> all = new List<GameObject>();
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeCall> invokes = new List<InvokeCall>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();
        static int suspended;
        static string pendingScene;
        static AsyncOperation pendingLoad;

        /// <summary>Every exception a message threw, as Unity logs them and goes on.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static bool QuitRequested { get; internal set; }
        public static string ActiveScene { get; internal set; } = "";

        /// <summary>Physics stand-ins add their fixed step here (once: Reset keeps it).</summary>
        public static event Action FixedStep;

        /// <summary>Forgets every object (references left to them test null), scene and setting, as a new
        /// run of the program; PlayerPrefs stay.</summary>
        public static void Reset()
        {
            foreach (var go in all.Concat(roots))
            {
                go.destroyed = true;
                foreach (var c in go.components) c.destroyed = true;
            }
            roots.Clear(); all.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear();
            pendingDestroy.Clear(); sceneBuilders.Clear(); Exceptions.Clear();
            pendingScene = null; pendingLoad = null; QuitRequested = false; ActiveScene = ""; suspended = 0;
            Time.Reset(); Input.Clear(); Resources.Clear();
            AudioListener.volume = 1f; EventSystems.EventSystem.current = null;
            // Random is seeded with 0 on every Reset, whereas Unity seeds it differently each time
            // the player starts.
            Random.InitState(0);
            Resetting?.Invoke();
        }

        /// <summary>Stand-ins with state of their own clear it here on Reset.</summary>
        public static event Action Resetting;

        public static void RegisterScene(string name, Action build) { sceneBuilders[name] = build; }

        /// <summary>Builds a scene at once: its objects are made first, then woken together.</summary>
        public static void LoadSceneNow(string name)
        {
            Action build;
            if (!sceneBuilders.TryGetValue(name, out build)) throw new ArgumentException("No scene named " + name);
            foreach (var root in roots.ToArray())
                if (!root.keepOnLoad) DestroyImmediate(root);
            ActiveScene = name;
            Time.levelLoadTime = Time.time;
            suspended++;
            var before = new HashSet<GameObject>(roots);
            try { build(); }
            finally { suspended--; }
            foreach (var root in roots.ToArray())
                if (!before.Contains(root) && root.activeInHierarchy) ActiveChanged(root, true);
        }

        internal static AsyncOperation RequestScene(string name)
        {
            // An unregistered scene name throws here, unlike Unity's scene loading, which logs
            // this as an error and goes on.
            if (!sceneBuilders.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' couldn't be loaded");
            pendingScene = name;
            return pendingLoad = new AsyncOperation();
        }

        /// <summary>Makes a prefab: an object outside the scene that only Instantiate copies.</summary>
        public static GameObject MakeAsset(GameObject go)
        {
            roots.Remove(go);
            SetAsset(go.transform);
            return go;
        }

        static void SetAsset(Transform t)
        {
            t.gameObject.isAsset = true;
            all.Remove(t.gameObject);
            foreach (var c in t.gameObject.components) if (c is Behaviour b) behaviours.Remove(b);
            foreach (var child in t.children) SetAsset(child);
        }

        internal static void Register(GameObject go) { roots.Add(go); all.Add(go); }
        internal static void Attach(GameObject go, Component c)
        {
            c.gameObject = go;
            go.components.Add(c);
            if (c is Behaviour b) behaviours.Add(b);
            Serialization.FillSerializedFields(c);
        }

        internal static IEnumerable<GameObject> Live() { return all.Where(g => !g.destroyed && !g.isAsset); }
        internal static IEnumerable<GameObject> Roots() { return roots.Where(g => !g.destroyed); }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            if (type == typeof(GameObject)) return Live().Where(g => g.activeInHierarchy).Cast<Object>().ToList();
            return Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components)
                .Where(c => !c.destroyed && type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)).Cast<Object>().ToList();
        }

        // ---- messages ----

        public static MethodInfo FindMessage(Type type, string name)
        {
            MethodInfo m;
            if (messageCache.TryGetValue((type, name), out m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                if (m != null) break;
            }
            messageCache[(type, name)] = m;
            return m;
        }

        /// <summary>Calls a message if the script has it; one returning IEnumerator runs as a coroutine.</summary>
        internal static bool CallMessage(MonoBehaviour mb, string name, object arg = null, bool passArg = false)
        {
            var m = FindMessage(mb.GetType(), name);
            if (m == null) return false;
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            try
            {
                var result = m.Invoke(mb, args);
                if (result is IEnumerator routine) StartCoroutine(mb, routine, name);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            return true;
        }

        public static void Report(Exception e)
        {
            if (e is QuitException) throw e;
            Exceptions.Add(e);
            Debug.Emit("Exception: " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        internal sealed class QuitException : Exception { }

        // ---- activation ----

        internal static void Added(Component c)
        {
            if (suspended > 0 || !c.gameObject.activeInHierarchy) return;
            Wake(c);
        }

        static void Wake(Component c)
        {
            if (c is ParticleSystem ps && ps.playOnAwake) ps.Play();
            var b = c as Behaviour;
            if (b == null) return;
            if (!b.awoken)
            {
                b.awoken = true;
                if (b is MonoBehaviour mb) CallMessage(mb, "Awake");
            }
            if (b.enabled && !b.enableCalled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.enableCalled = true;
                if (b is MonoBehaviour mb2) CallMessage(mb2, "OnEnable");
            }
        }

        static void Sleep(Behaviour b)
        {
            if (!b.enableCalled) return;
            b.enableCalled = false;
            if (b is MonoBehaviour mb) CallMessage(mb, "OnDisable");
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (suspended > 0) return;
            if (nowActive) WakeTree(go.transform);
            else SleepTree(go.transform);
        }

        static void WakeTree(Transform t)
        {
            if (!t.gameObject.activeInHierarchy) return;
            foreach (var c in t.gameObject.components.ToArray()) if (!c.destroyed) Wake(c);
            foreach (var child in t.children.ToArray()) WakeTree(child);
        }

        static void SleepTree(Transform t)
        {
            foreach (var c in t.gameObject.components.ToArray())
                if (c is Behaviour b) Sleep(b);
            coroutines.RemoveAll(co => co.owner.gameObject == t.gameObject);
            foreach (var child in t.children.ToArray()) SleepTree(child);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (suspended > 0) return;
            if (b.enabled) Wake(b); else Sleep(b);
        }

        // ---- destruction ----

        internal static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyImmediate(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) SleepTree(go.transform);
                DestroyTree(go.transform);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                roots.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is Transform) { DestroyImmediate(c.gameObject); return; }
                if (c is Behaviour b) Sleep(b);
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyTree(Transform t)
        {
            foreach (var child in t.children.ToArray()) DestroyTree(child);
            foreach (var c in t.gameObject.components.ToArray()) DestroyComponent(c);
            t.gameObject.destroyed = true;
            all.Remove(t.gameObject);
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb && mb.awoken) CallMessage(mb, "OnDestroy");
            c.destroyed = true;
            if (c is Behaviour b) behaviours.Remove(b);
            coroutines.RemoveAll(co => co.owner == c);
            invokes.RemoveAll(i => i.owner == c);
        }

        // ---- the frame ----

        /// <summary>Runs one frame of FrameTime seconds, scaled by Time.timeScale.</summary>
        public static void Frame()
        {
            Time.BeginFrame(FrameTime);
            RunStarts();
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                ForEachBehaviour("FixedUpdate");
                FixedStep?.Invoke();
                Time.inFixedStep = false;
                RunStarts();
            }
            ForEachBehaviour("Update");
            RunInvokes();
            ResumeCoroutines(c => c.IsReady());
            ForEachBehaviour("LateUpdate");
            ResumeCoroutines(c => c.wait is WaitForEndOfFrame);
            foreach (var p in pendingDestroy.ToArray())
            {
                if (p.Value > Time.time) continue;
                pendingDestroy.Remove(p);
                DestroyImmediate(p.Key);
            }
            Input.EndFrame();
            if (pendingScene != null)
            {
                var name = pendingScene;
                pendingScene = null;
                LoadSceneNow(name);
                pendingLoad.isDone = true;
            }
        }

        /// <summary>Runs the Start of every enabled behaviour that hasn't started yet.</summary>
        public static void RunStarts()
        {
            foreach (var b in behaviours.ToArray())
            {
                if (b.started || !(b is MonoBehaviour mb) || !b.enableCalled || b.destroyed) continue;
                b.started = true;
                CallMessage(mb, "Start");
            }
        }

        static void ForEachBehaviour(string message)
        {
            foreach (var b in behaviours.ToArray())
            {
                if (!(b is MonoBehaviour mb) || !b.started || !b.enableCalled || b.destroyed) continue;
                if (FindMessage(mb.GetType(), message) == null) continue;
                CallMessage(mb, message);
            }
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var co = new Coroutine { owner = owner, methodName = name };
            co.stack.Push(routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Report(new Exception("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!"));
                co.done = true;
                return co;
            }
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(Predicate<Coroutine> match)
        {
            foreach (var c in coroutines.Where(c => match(c))) c.done = true;
            coroutines.RemoveAll(match);
        }

        static void ResumeCoroutines(Func<Coroutine, bool> ready)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done || co.startFrame == Time.frameCount && !(co.wait is WaitForEndOfFrame) || !ready(co)) continue;
                Step(co);
            }
        }

        static void Step(Coroutine co)
        {
            co.wait = null;
            while (co.stack.Count > 0)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); more = false; co.stack.Clear(); break; }
                if (!more) { co.stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = y;
                co.startFrame = Time.frameCount;
                if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                else if (y is WaitForSecondsRealtime r) co.resumeAt = Time.realtimeSinceStartup + r.seconds;
                return;
            }
            co.done = true;
            coroutines.Remove(co);
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invokes.Add(new InvokeCall { owner = owner, method = method, at = Time.time + time, repeat = repeat });
        }

        static void RunInvokes()
        {
            foreach (var call in invokes.ToArray())
            {
                if (call.at > Time.time || !invokes.Contains(call)) continue;
                if (call.repeat > 0) call.at += call.repeat; else invokes.Remove(call);
                if (!call.owner.destroyed) CallMessage(call.owner, call.method);
            }
        }

        internal sealed class InvokeCall
        {
            public MonoBehaviour owner;
            public string method;
            public float at, repeat;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
        internal string methodName;
        internal object wait;
        internal float resumeAt;
        internal int startFrame;
        internal bool done;

        internal bool IsReady()
        {
            if (wait is WaitForSeconds) return Time.time >= resumeAt;
            if (wait is WaitForSecondsRealtime) return Time.realtimeSinceStartup >= resumeAt;
            if (wait is Coroutine c) return c.done;
            if (wait is AsyncOperation a) return a.isDone;
            if (wait is WaitForEndOfFrame) return false;
            return true;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}
