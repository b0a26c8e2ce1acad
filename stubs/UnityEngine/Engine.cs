// Stand-in for the Unity engine's player loop (UnityEngine): the frame in the engine's order, the
// messages sent by reflection, coroutines, scene loading, and Time, Input, Screen, Application,
// QualitySettings and Debug. `Engine` is the stand-in's own entry for the host that runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Component> pendingWake = new List<Component>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static (string name, AsyncOperation operation)? pendingLoad;
        static bool loading;
        static int frame, fixedSteps;

        public static bool QuitRequested { get; set; }
        public static string ActiveScene { get; private set; }
        // Exceptions thrown inside the game's messages and coroutines, logged as the engine logs them.
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        // Marks a built object tree as a template: never alive, never sent messages, never found.
        public static T MakePrefab<T>(T template) where T : Object
        {
            GameObject go = template as GameObject ?? ((Component)(object)template).gameObject;
            foreach (Transform t in go.transform.Tree()) t.gameObject.prefab = true;
            return template;
        }

        internal static void Created(GameObject go) => objects.Add(go);

        internal static void Load(string name, AsyncOperation operation)
        {
            foreach (GameObject go in objects.Where(g => g.transform.parent is null && !g.kept).ToList()) go.DestroyTree();
            objects.RemoveAll(g => g.destroyed || g.prefab);
            ActiveScene = name;
            loading = true;
            try { scenes[name](); }
            finally { loading = false; }
            List<Component> wake = pendingWake.ToList();
            pendingWake.Clear();
            foreach (Component c in wake) Wake(c);
            operation.isDone = true;
        }

        internal static void RequestLoad(string name, AsyncOperation operation) => pendingLoad = (name, operation);

        // One frame: the physics step and its WaitForFixedUpdate resumes, Update, then the other resumes.
        public static void Frame(float deltaTime)
        {
            frame++;
            if (pendingLoad is { } load) { pendingLoad = null; Load(load.name, load.operation); }
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour m in pendingStart.ToList())
            {
                if (m.destroyed || !m.gameObject.alive) pendingStart.Remove(m);
                else if (m.isActiveAndEnabled) { pendingStart.Remove(m); m.started = true; Send(m, "Start"); }
            }
            // Unity runs physics on a fixed timestep, zero or more steps a frame, each after
            // FixedUpdate. Here one Physics2D step covers the whole scaled frame time, and
            // FixedUpdate and LateUpdate are never sent. A frame with timeScale 0 takes no step
            // and resumes no WaitForFixedUpdate.
            if (Time.deltaTime > 0)
            {
                Physics2D.Step(Time.deltaTime);
                fixedSteps++;
                Resume(co => co.wait is WaitForFixedUpdate && co.waitStep < fixedSteps);
            }
            foreach (GameObject go in objects.ToList())
                foreach (Component c in go.components.ToList())
                    if (c is MonoBehaviour m && m.started && m.isActiveAndEnabled && go.alive) Send(m, "Update");
                    else if (c is Animator a && a.isActiveAndEnabled && go.alive) a.Tick();
            Resume(co => co.waitStep < frame && (co.wait == null
                || co.wait is float until && until <= Time.time
                || co.wait is CustomYieldInstruction custom && !custom.keepWaiting));
            Input.keysDown.Clear();
            objects.RemoveAll(g => g.destroyed);
        }

        public static void Broadcast(string message, params object[] args)
        {
            foreach (GameObject go in objects.ToList())
                foreach (Component c in go.components.ToList())
                    if (c is MonoBehaviour m && m.isActiveAndEnabled && go.alive) Send(m, message, args);
        }

        // Leaves nothing of the game behind: every object is destroyed, kept ones too.
        public static void Reset()
        {
            foreach (GameObject go in objects.Where(g => g.transform.parent is null).ToList()) go.DestroyTree();
            objects.Clear();
            coroutines.Clear();
            pendingWake.Clear();
            pendingStart.Clear();
            pendingLoad = null;
            Exceptions.Clear();
            QuitRequested = false;
            Time.time = 0;
            Time.timeScale = 1;
            Input.mouseHeld = false;
            Input.keysDown.Clear();
        }

        internal static void Wake(Component c)
        {
            if (loading) { if (!pendingWake.Contains(c)) pendingWake.Add(c); return; }
            GameObject go = c.gameObject;
            if (!go.alive || c.destroyed || !go.activeInHierarchy) return;
            if (!c.awoken) { c.awoken = true; Send(c, "Awake"); }
            if (c is Behaviour b && b.enabled && !c.destroyed && go.activeInHierarchy) Send(c, "OnEnable");
            if (c is MonoBehaviour m && !m.started && !pendingStart.Contains(m)) pendingStart.Add(m);
        }

        internal static MethodInfo Method(Type type, string name, int argCount)
        {
            if (methods.TryGetValue((type, name, argCount), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount);
            return methods[(type, name, argCount)] = found;
        }

        // Sends a message the way the engine does: a missing method is no error, an IEnumerator one
        // runs as a coroutine, and an exception is logged without stopping the frame.
        internal static void Send(Component c, string message, params object[] args)
        {
            if (c is not MonoBehaviour m) return;
            MethodInfo method = Method(c.GetType(), message, args.Length);
            if (method == null) return;
            try
            {
                object result = method.Invoke(c, args);
                if (result is IEnumerator routine) Start(m, routine, null);
            }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
        }

        internal static void LogException(Exception e)
        {
            Exceptions.Add(e);
            Console.WriteLine("Exception: " + e);
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var co = new Coroutine { owner = owner, name = name };
            co.stack.Push(routine);
            // Unity logs an error when a coroutine is started on an inactive object. This stub
            // logs nothing, runs nothing and returns a coroutine already marked done.
            if (!owner.gameObject.activeInHierarchy) { co.done = true; return co; }
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { co.done = true; LogException(e); return; }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested && yielded is not CustomYieldInstruction) { co.stack.Push(nested); continue; }
                co.wait = yielded is WaitForSeconds w ? Time.time + w.seconds : yielded;
                co.waitStep = yielded is WaitForFixedUpdate ? fixedSteps : frame;
                return;
            }
        }

        static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (Coroutine co in coroutines.ToList())
                if (!co.done && ready(co)) Step(co);
            coroutines.RemoveAll(co => co.done);
        }

        internal static void Stop(MonoBehaviour owner, string name)
        {
            foreach (Coroutine co in coroutines) if (co.owner == owner && co.name == name) co.done = true;
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines) if (ReferenceEquals(co.owner, owner)) co.done = true;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public enum KeyCode { Escape }

    // The host sets the touch and the keys pressed before each frame.
    public static class Input
    {
        public static bool mouseHeld;
        public static Vector3 mousePosition { get; set; }
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        /// <summary>
        /// Only the left button (0) is tracked. Unity also reports the right and middle buttons,
        /// which are always false here.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    }

    public static class Screen
    {
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
    }

    public enum RuntimePlatform { Android, IPhonePlayer, OSXPlayer }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static int targetFrameRate;
        /// <summary>
        /// These are fixed values. Unity reports the platform the player runs on and the current
        /// network state, while this stub always answers Android and a local network.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
        /// <summary>
        /// Unity closes the player here. This stub only sets Engine.QuitRequested for the host to
        /// read.
        /// </summary>
        public static void Quit() => Engine.QuitRequested = true;
    }

    public static class QualitySettings
    {
        public static int vSyncCount;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }
}

namespace UnityEngine
{
    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{

    // A scene is built by the builder the host registered under its name, on a later frame.
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var operation = new AsyncOperation();
            Engine.RequestLoad(sceneName, operation);
            return operation;
        }

        /// <summary>
        /// Unity completes LoadScene on the next frame. This stub loads at once, destroying the old
        /// objects and building the new scene before the call returns, so here it differs in timing
        /// from LoadSceneAsync, which waits for the next Frame.
        /// </summary>
        public static void LoadScene(string sceneName) => Engine.Load(sceneName, new AsyncOperation());
    }
}
