// Stand-in for Unity (UnityEngine): the player loop. Engine is the stand-in's own entry point
// (the host drives it frame by frame); Time, coroutines and their yield instructions, Invoke,
// deferred Destroy and message dispatch live here too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>Game time: seconds of scaled time since Engine.Reset.</summary>
        public static float time => (float)Engine.gameTime;
        /// <summary>The frame's scaled step; Time.fixedDeltaTime inside FixedUpdate.</summary>
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount => Engine.frame;
    }

    public class YieldInstruction { }

    /// <summary>Resumes a coroutine once that many seconds of game time have passed.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Resumes a coroutine once that many seconds of unscaled time have passed.</summary>
    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
    }

    /// <summary>A running coroutine: its enumerator and when it may resume.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        internal int resumeFrame;
        internal double resumeGame, resumeReal;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool Ready =>
            Engine.frame >= resumeFrame
            && Engine.gameTime >= resumeGame - 1e-6
            && Engine.realTime >= resumeReal - 1e-6;
    }

    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> all = new List<GameObject>();  // creation order
        internal static int suppress;     // > 0 while a scene builds or Instantiate copies: no waking
        internal static bool inStep;
        internal static int frame;
        internal static double gameTime, realTime, fixedAccum;
        internal static string pendingScene;
        internal static readonly List<AsyncOperation> pendingOps = new List<AsyncOperation>();

        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<(MonoBehaviour owner, string method, double due)> invokes =
            new List<(MonoBehaviour, string, double)>();
        private static readonly List<(Object obj, double due)> destroys = new List<(Object, double)>();
        private static readonly Dictionary<(Type, string), (MethodInfo, bool)> methods =
            new Dictionary<(Type, string), (MethodInfo, bool)>();

        internal static bool Suppressed => suppress > 0;

        public static bool QuitRequested { get; internal set; }

        /// <summary>Live objects (scene and DontDestroyOnLoad), roots and children, active or not,
        /// in creation order; no prefabs.</summary>
        public static IEnumerable<GameObject> Objects => all.Where(g => g.IsLive).ToList();

        /// <summary>First live object with that name that is active in the hierarchy, else null.</summary>
        public static GameObject Find(string name) =>
            all.FirstOrDefault(g => g.IsLive && g.name == name && g.activeInHierarchy);

        /// <summary>Makes go (and everything under it, now or later) a template: no messages, not in
        /// Objects, kept across scene loads. Mark the root before adding components to it.</summary>
        public static GameObject Prefab(GameObject go)
        {
            go.prefabMark = true;
            return go;
        }

        /// <summary>Drops every object, pending load, coroutine, invoke and destroy; resets time and
        /// input and the recorded logs, lines and sounds. Registered scenes and PlayerPrefs stay.</summary>
        public static void Reset()
        {
            foreach (GameObject go in all)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            all.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            pendingScene = null;
            pendingOps.Clear();
            suppress = 0;
            inStep = false;
            frame = 0;
            gameTime = realTime = fixedAccum = 0;
            Time.timeScale = 1f;
            Time.deltaTime = Time.unscaledDeltaTime = 0f;
            Input.Clear();
            Debug.Logged.Clear();
            Gizmos.Lines.Clear();
            AudioSource.Played.Clear();
            EventSystem.current = null;
            QuitRequested = false;
            SceneManager.activeName = "";
        }

        /// <summary>One frame: Starts, fixed steps (FixedUpdate, then rigidbodies), Starts, Update,
        /// animator events, coroutines, invokes, destroys, a requested scene load, input cleared.</summary>
        public static void Step(float dt = FrameTime)
        {
            frame++;
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            gameTime += Time.deltaTime;
            realTime += dt;
            inStep = true;
            try
            {
                RunStarts();
                if (Time.timeScale > 0f)
                {
                    float frameDelta = Time.deltaTime;
                    fixedAccum += frameDelta;
                    while (fixedAccum >= Time.fixedDeltaTime - 1e-6)
                    {
                        fixedAccum -= Time.fixedDeltaTime;
                        Time.deltaTime = Time.fixedDeltaTime;
                        Broadcast("FixedUpdate");
                        foreach (GameObject go in all.ToArray())
                        {
                            if (!go.IsLive || !go.activeInHierarchy) continue;
                            foreach (Rigidbody rb in go.GetComponents<Rigidbody>()) rb.Integrate(Time.fixedDeltaTime);
                        }
                    }
                    Time.deltaTime = frameDelta;
                }
                RunStarts();
                Broadcast("Update");
                foreach (GameObject go in all.ToArray())
                {
                    if (!go.IsLive) continue;
                    foreach (Animator a in go.GetComponents<Animator>())
                        if (a.enabledState) a.FirePending();
                }
                foreach (Coroutine co in coroutines.ToArray())
                    if (!co.done && co.Ready) Advance(co);
                RunInvokes();
                foreach (var d in destroys.ToArray())
                {
                    if (gameTime < d.due - 1e-6) continue;
                    destroys.Remove(d);
                    DestroyNow(d.obj);
                }
                if (pendingScene != null)
                {
                    string name = pendingScene;
                    pendingScene = null;
                    LoadNow(name);
                }
                Input.Clear();
            }
            finally
            {
                inStep = false;
            }
        }

        // ---- waking and sleeping ----

        /// <summary>Awake (once) and OnEnable for one component of a live active object.</summary>
        internal static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                c.OnWake();
            }
            if (c.destroyed || !c.gameObject.activeInHierarchy) return;
            if (c.EnabledFlag && !c.enabledState)
            {
                c.enabledState = true;
                c.OnBecameEnabled();
            }
        }

        private static void WakeComponents(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!go.IsLive || !go.activeInHierarchy) return;
                if (!c.destroyed) Wake(c);
            }
        }

        /// <summary>Wakes go and its active children, unless a build or copy is under way.</summary>
        internal static void WakeTree(GameObject go)
        {
            if (Suppressed || !go.IsLive || !go.activeInHierarchy) return;
            WakeComponents(go);
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) WakeTree(child.gameObject);
        }

        /// <summary>OnDisable for the enabled components of go and its children; their coroutines
        /// stop.</summary>
        internal static void SleepTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c.enabledState)
                {
                    c.enabledState = false;
                    c.OnBecameDisabled();
                }
                if (c is MonoBehaviour mb) StopCoroutines(mb);
            }
            foreach (Transform child in go.transform.children.ToArray()) SleepTree(child.gameObject);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.awoken || b.gameObject == null || !b.gameObject.IsLive || !b.gameObject.activeInHierarchy) return;
            if (b.EnabledFlag && !b.enabledState)
            {
                b.enabledState = true;
                b.OnBecameEnabled();
            }
            else if (!b.EnabledFlag && b.enabledState)
            {
                b.enabledState = false;
                b.OnBecameDisabled();
            }
        }

        private static void RunStarts()
        {
            // Objects made by a Start get their own Start in the same pass.
            for (int round = 0; round < 100; round++)
            {
                bool any = false;
                foreach (GameObject go in all.ToArray())
                {
                    if (!go.IsLive) continue;
                    foreach (Component c in go.components.ToArray())
                    {
                        if (c is MonoBehaviour mb && mb.awoken && mb.enabledState && !mb.started && !mb.destroyed)
                        {
                            mb.started = true;
                            any = true;
                            Send(mb, "Start");
                        }
                    }
                }
                if (!any) return;
            }
        }

        private static void Broadcast(string message)
        {
            foreach (GameObject go in all.ToArray())
            {
                if (!go.IsLive) continue;
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb && mb.started && mb.enabledState && !mb.destroyed) Send(mb, message);
            }
        }

        // ---- messages ----

        /// <summary>Calls the script's method of that name (private or inherited too) with no
        /// argument or with arg; a returned IEnumerator runs as a coroutine; an exception is logged.
        /// Returns whether the script has the method.</summary>
        internal static bool Send(MonoBehaviour mb, string name, object arg = null)
        {
            (MethodInfo method, bool takesArg) = FindMethod(mb.GetType(), name);
            if (method == null) return false;
            try
            {
                object result = method.Invoke(mb, takesArg ? new[] { arg } : null);
                if (result is IEnumerator routine) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return true;
        }

        // The nearest declaration (private, protected or public) with at most one parameter.
        private static (MethodInfo, bool) FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            MethodInfo m = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                m = t.GetMethods(flags).FirstOrDefault(x =>
                    x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length <= 1);
            found = (m, m != null && m.GetParameters().Length == 1);
            methods[(type, name)] = found;
            return found;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            if (owner.destroyed || !owner.gameObject.IsLive || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        // Runs the coroutine up to its next yield (or its end).
        private static void Advance(Coroutine co)
        {
            bool moved;
            try
            {
                moved = co.routine.MoveNext();
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                moved = false;
            }
            if (!moved)
            {
                Finish(co);
                return;
            }
            co.resumeFrame = frame + 1;
            co.resumeGame = co.resumeReal = double.MinValue;
            if (co.routine.Current is WaitForSeconds w) co.resumeGame = gameTime + w.seconds;
            else if (co.routine.Current is WaitForSecondsRealtime r) co.resumeReal = realTime + r.seconds;
            // null or anything else: the next frame
        }

        private static void Finish(Coroutine co)
        {
            co.done = true;
            coroutines.Remove(co);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (ReferenceEquals(co.owner, owner)) Finish(co);
        }

        // ---- Invoke ----

        internal static void QueueInvoke(MonoBehaviour owner, string method, float delay) =>
            invokes.Add((owner, method, gameTime + delay));

        private static void RunInvokes()
        {
            foreach (var inv in invokes.OrderBy(i => i.due).ToArray())
            {
                if (gameTime < inv.due - 1e-6) break;
                invokes.Remove(inv);
                GameObject go = inv.owner.gameObject;
                if (inv.owner.destroyed || !go.IsLive || !go.activeInHierarchy) continue;
                if (!Send(inv.owner, inv.method))
                    Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
            }
        }

        // ---- Destroy ----

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (obj == null) return;
            destroys.Add((obj, gameTime + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    SleepTree(go);
                    MarkDestroyed(go);
                    go.transform.Detach();
                    break;
                case Transform _:
                    Debug.LogError("Destroying the Transform component is not permitted; destroy the GameObject instead.");
                    break;
                case Component c:
                    if (c.enabledState)
                    {
                        c.enabledState = false;
                        c.OnBecameDisabled();
                    }
                    if (c is MonoBehaviour mb) StopCoroutines(mb);
                    if (c.awoken) c.OnDestroyed();
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        private static void MarkDestroyed(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) MarkDestroyed(child.gameObject);
            foreach (Component c in go.components.ToArray())
            {
                if (c.awoken && !c.destroyed) c.OnDestroyed();
                c.destroyed = true;
            }
            go.destroyed = true;
            all.Remove(go);
        }

        // ---- scenes ----

        /// <summary>Destroys the live scene objects (not DontDestroyOnLoad ones, not prefabs), runs the
        /// registered build without waking anything, then wakes every active object.</summary>
        internal static void LoadNow(string name)
        {
            foreach (GameObject go in all.ToArray())
                if (go.transform.parentT == null && !go.keepOnLoad && go.IsLive) DestroyNow(go);
            SceneManager.activeName = name;
            suppress++;
            try
            {
                SceneManager.builds[name]();
            }
            finally
            {
                suppress--;
            }
            foreach (GameObject go in all.ToArray())
                if (go.IsLive && go.activeInHierarchy) WakeComponents(go);
            foreach (AsyncOperation op in pendingOps)
            {
                op.isDone = true;
                op.progress = 1f;
            }
            pendingOps.Clear();
        }
    }
}
