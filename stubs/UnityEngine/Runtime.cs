// Stand-in for Unity's player loop, Time, coroutines and SceneManager. Not the real engine: the host
// drives it frame by frame through Engine, which exists only in this stand-in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The host's handle on the stand-in engine: scene building, frames, quitting.</summary>
    public static class Engine
    {
        internal class Invocation { public MonoBehaviour owner; public string method; public double at; }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<GameObject> built = new List<GameObject>();
        internal static List<Object> toDestroy = new List<Object>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Invocation> invokes = new List<Invocation>();
        internal static bool building;
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>Builds a scene by name; false when the host's table lacks it.</summary>
        public static Func<string, bool> sceneBuilder;
        public static string activeScene;
        /// <summary>Set by Application.Quit().</summary>
        public static bool quitRequested;

        /// <summary>From here to EndSceneBuild, new objects and components get no Awake/OnEnable yet.</summary>
        public static void BeginSceneBuild() => building = true;

        /// <summary>Sends Awake and OnEnable, object by object in creation order, to what the build made.</summary>
        public static void EndSceneBuild()
        {
            building = false;
            GameObject[] list = built.ToArray();
            built.Clear();
            foreach (GameObject go in list) go.deferred = false;
            foreach (GameObject go in list)
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (Component c in go.comps.ToArray()) c.Refresh();
        }

        /// <summary>One frame of dt seconds: Starts, Updates, coroutines, Invokes, tweens, then destroys.</summary>
        public static void Step(float dt)
        {
            Input.NextFrame();
            Time.Advance(dt);
            Flush();
            MonoBehaviour[] scripts = objects.SelectMany(go => go.comps.OfType<MonoBehaviour>()).ToArray();
            foreach (MonoBehaviour b in scripts)
                if (b.live && !b.started) { b.started = true; Send(b, "Start"); }
            foreach (MonoBehaviour b in scripts)
                if (b.live && b.started) Send(b, "Update");
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && c.frame != Time.frameCount && c.Ready) c.Advance();
            coroutines.RemoveAll(c => c.done);
            foreach (Invocation i in invokes.ToArray())
                if (Time.scaled >= i.at && invokes.Remove(i) && !i.owner.destroyed) Send(i.owner, i.method);
            DG.Tweening.DOTween.ManualUpdate(Time.deltaTime, Time.unscaledDeltaTime);
            Flush();
        }

        /// <summary>OnApplicationQuit to every awakened script on an active object, then PlayerPrefs.Save().</summary>
        public static void Quit()
        {
            Broadcast("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        public static void Pause(bool paused) => Broadcast("OnApplicationPause", paused);

        /// <summary>Every live object, inactive ones included, in creation order.</summary>
        public static IEnumerable<GameObject> AllObjects() => objects.ToArray();

        /// <summary>Destroys everything at once, without messages, and clears time, input, prefs cache and flags.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.comps) c.destroyed = true;
            }
            objects.Clear(); built.Clear(); toDestroy.Clear(); coroutines.Clear(); invokes.Clear();
            building = quitRequested = false;
            activeScene = null;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reset();
        }

        static void Broadcast(string message, params object[] args)
        {
            foreach (GameObject go in objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (Behaviour b in go.comps.OfType<Behaviour>().ToArray())
                        if (b.awoken) Send(b, message, args);
        }

        /// <summary>Calls the named method the script declares (any access, base classes too), logging its exceptions.</summary>
        internal static void Send(Component target, string message, params object[] args)
        {
            var key = (target.GetType(), message, args.Length);
            if (!methods.TryGetValue(key, out MethodInfo m))
            {
                for (Type t = key.Item1; m == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == message && x.GetParameters().Length == args.Length);
                methods[key] = m;
            }
            if (m == null) return;
            try
            {
                object result = m.Invoke(target, args);
                if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
        }

        internal static void LogException(Exception e) => Console.WriteLine("Exception: " + e);

        internal static void Refresh(GameObject go)
        {
            if (go.destroyed || go.deferred) return;
            foreach (Component c in go.comps.ToArray()) c.Refresh();
            foreach (Transform child in go.transform.children.ToArray()) Refresh(child.gameObject);
        }

        internal static void StopCoroutines(Behaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines)
                if (ReferenceEquals(c.owner, owner) && (which == null || which(c))) c.done = true;
        }

        static void Flush()
        {
            while (toDestroy.Count > 0)
            {
                Object o = toDestroy[0];
                toDestroy.RemoveAt(0);
                DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                foreach (Component c in go.comps.ToArray()) DestroyComponent(c);
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                go.transform.parentT?.children.Remove(go.transform);
                go.transform.destroyed = true;
                objects.Remove(go);
                built.Remove(go);
            }
            else if (o is Transform) return;
            else if (o is Component comp)
            {
                DestroyComponent(comp);
                comp.gameObject.comps.Remove(comp);
            }
            o.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is Transform) return;
            if (c is Behaviour b)
            {
                if (b.live) { b.live = false; Send(b, "OnDisable"); }
                if (b.awoken) Send(b, "OnDestroy");
                if (b is MonoBehaviour mb)
                {
                    StopCoroutines(mb, null);
                    invokes.RemoveAll(i => ReferenceEquals(i.owner, mb));
                }
            }
            c.destroyed = true;
        }

        /// <summary>Single mode: destroys every object not kept by DontDestroyOnLoad, now. Then builds the scene.</summary>
        internal static void LoadScene(string name, bool single)
        {
            if (single)
            {
                foreach (GameObject go in objects.ToArray())
                    if (!go.destroyed && go.transform.parentT == null && !go.keep) DestroyNow(go);
                activeScene = name;
            }
            // Unlike Unity, where LoadScene finishes the load in a later frame, the old roots get
            // OnDisable and OnDestroy and the new scene is built within this call.
            if (sceneBuilder == null || !sceneBuilder(name))
                Console.WriteLine("Scene '" + name + "' is not in the host's scene table.");
        }
    }

    /// <summary>Frame time: follows Engine.Step, not the clock.</summary>
    public static class Time
    {
        internal static double scaled, unscaled;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; private set; }
        public static float time => (float)scaled;
        public static float unscaledTime => (float)unscaled;
        public static float realtimeSinceStartup => (float)unscaled;

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            // deltaTime is dt times timeScale with no cap, unlike Unity, which clamps deltaTime to
            // Time.maximumDeltaTime.
            deltaTime = dt * timeScale;
            scaled += deltaTime;
            unscaled += dt;
        }

        internal static void Reset()
        {
            scaled = unscaled = 0;
            deltaTime = unscaledDeltaTime = 0;
            timeScale = 1;
            frameCount = 0;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Waits on unscaled time, so it still runs when timeScale is 0.</summary>
    public class WaitForSecondsRealtime : YieldInstruction
    {
        internal float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    /// <summary>
    /// Unity's CustomYieldInstruction implements IEnumerator and is the base of
    /// WaitForSecondsRealtime; here it is a bare abstract class that cannot be enumerated, and
    /// WaitForSecondsRealtime derives from YieldInstruction instead, so type tests for either
    /// relationship give other answers than in Unity.
    /// </summary>
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal int frame;
        object wait;
        double until;
        Coroutine waiter;

        internal bool Ready
        {
            get
            {
                switch (wait)
                {
                    case WaitForSeconds _: return Time.scaled >= until;
                    case WaitForSecondsRealtime _: return Time.unscaled >= until;
                    case CustomYieldInstruction c: return !c.keepWaiting;
                    case Coroutine c: return c.done;
                    default: return true;
                }
            }
        }

        internal void Advance()
        {
            bool more;
            frame = Time.frameCount;
            try { more = routine.MoveNext(); }
            catch (Exception e) { Engine.LogException(e); more = false; }
            if (!more)
            {
                done = true;
                if (waiter != null && !waiter.done) waiter.Advance();
                return;
            }
            wait = routine.Current;
            if (wait is WaitForSeconds w) until = Time.scaled + w.seconds;
            else if (wait is WaitForSecondsRealtime r) until = Time.unscaled + r.seconds;
            else if (wait is IEnumerator nested) wait = owner.StartCoroutine(nested);
            if (wait is Coroutine sub) sub.waiter = this;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName, true);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine.LoadScene(sceneName, mode == LoadSceneMode.Single);
    }
}
