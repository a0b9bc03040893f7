// Stand-in for the Unity player loop: the host-facing API (scenes, prefabs, frames, reset) and the
// runtime state behind objects, lifecycle messages, coroutines, invokes, destroys and physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        /// <summary>One frame is 0.02 s of unscaled time; FixedUpdate runs once per frame while timeScale &gt; 0.</summary>
        public const float FrameTime = 0.02f;
        const double Eps = 1e-5;

        /// <summary>Raised by Reset, after all objects are gone, so other parts of the stand-in clear their records.</summary>
        public static event Action Resetting;

        /// <summary>Exceptions thrown by game code that the engine caught and logged (as Unity does).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        public static string ActiveSceneName { get; private set; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, double due)> delayedDestroys = new List<(Object, double)>();
        static readonly List<(double due, long seq, Action act)> timers = new List<(double, long, Action)>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static HashSet<(int, int)> contacts = new HashSet<(int, int)>();
        static long timerSeq;
        internal static string pendingScene;

        internal static double time, realtime;
        internal static float deltaTime, timeScale = 1;
        internal static int frameCount;

        /// <summary>While above zero (scene build, cloning, placeholders) no lifecycle message runs.</summary>
        internal static int silent;
        internal static bool creatingAsset;
        internal static GameObject constructingOwner;

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Replaces all objects but DontDestroyOnLoad ones with the named scene, now.</summary>
        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out Action build)) throw new ArgumentException($"Scene '{name}' is not registered");
            foreach (GameObject go in objects.ToArray())
                if (go.inScene && go.transform.parent is null && !go.dontDestroy) DestroyNow(go);
            ActiveSceneName = name;
            int start = objects.Count;
            silent++;
            try
            {
                build();
                foreach (GameObject go in objects.Skip(start).ToArray())
                    if (go.inScene) FillPlaceholders(go);
            }
            finally { silent--; }
            foreach (GameObject go in objects.Skip(start).ToArray())
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
                    Refresh(mb);
        }

        /// <summary>An asset GameObject (prefab or part of one): not in the scene, no lifecycle.</summary>
        public static GameObject CreatePrefab(string name, Transform parent = null)
        {
            bool was = creatingAsset;
            creatingAsset = true;
            GameObject go = new GameObject(name);
            creatingAsset = was;
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>Fills empty engine-typed fields of the prefab's components with placeholders.</summary>
        public static void FinishPrefab(GameObject root)
        {
            bool was = creatingAsset;
            creatingAsset = true;
            silent++;
            try { FillPlaceholders(root, true); }
            finally { silent--; creatingAsset = was; }
        }

        /// <summary>Runs one frame of the player loop.</summary>
        public static void Frame()
        {
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                try { LoadScene(name); }
                catch (ArgumentException e) { Report(e); }
            }
            frameCount++;
            deltaTime = FrameTime * timeScale;
            time += deltaTime;
            realtime += FrameTime;
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.started && mb.onEnabledCalled && !mb.destroyed)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            RunTimers();
            if (timeScale > 0)
            {
                Broadcast("FixedUpdate");
                StepPhysics();
            }
            Broadcast("Update");
            RunCoroutines();
            Broadcast("LateUpdate");
            RunDestroys();
        }

        /// <summary>Runs frames until that much unscaled time has passed.</summary>
        public static void Advance(float seconds)
        {
            for (int n = (int)Math.Ceiling(seconds / FrameTime - 1e-3); n > 0; n--) Frame();
        }

        /// <summary>Sends OnApplicationFocus(hasFocus) to the enabled behaviours, as the player does when the app gains or loses focus.</summary>
        public static void ApplicationFocus(bool hasFocus)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.onEnabledCalled && !mb.destroyed) Call(mb, "OnApplicationFocus", typeof(bool), hasFocus);
        }

        /// <summary>Destroys every scene object (DontDestroyOnLoad too, without messages) and clears time and queues.
        /// Registered scenes, prefabs and the Resources registry stay.</summary>
        public static void Reset()
        {
            silent++;
            try
            {
                foreach (GameObject go in objects.ToArray())
                    if (go.inScene && go.transform.parent is null) DestroyNow(go);
            }
            finally { silent--; }
            coroutines.Clear();
            timers.Clear();
            delayedDestroys.Clear();
            contacts.Clear();
            Errors.Clear();
            pendingScene = null;
            ActiveSceneName = null;
            time = realtime = 0;
            deltaTime = 0;
            timeScale = 1;
            frameCount = 0;
            Random.Reset();
            Resetting?.Invoke();
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && mb.onEnabledCalled && !mb.destroyed) Call(mb, message);
        }

        #region Lifecycle

        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>An instance method (private too, inherited too) with that name and parameter types, or null.</summary>
        internal static MethodInfo FindMethod(Type type, string name, params Type[] parameters)
        {
            if (methods.TryGetValue((type, name, parameters.Length), out MethodInfo m)) return m;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethod(name, flags, null, parameters, null);
            return methods[(type, name, parameters.Length)] = m;
        }

        /// <summary>Calls a message or named method if the behaviour has it; exceptions are logged, as Unity does.</summary>
        internal static void Call(MonoBehaviour mb, string name, Type argType = null, object arg = null)
        {
            MethodInfo m = argType == null ? FindMethod(mb.GetType(), name) : FindMethod(mb.GetType(), name, argType);
            if (m == null) return;
            try { m.Invoke(mb, argType == null ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine("Exception: " + e);
        }

        /// <summary>Brings the behaviour's messages in line with its state: Awake when its object is first active in the scene,
        /// OnEnable/OnDisable as it becomes active and enabled or not; coroutines stop when its object goes inactive.</summary>
        internal static void Refresh(MonoBehaviour mb)
        {
            if (silent > 0 || mb.destroyed || !mb.gameObject.inScene) return;
            if (mb.gameObject.activeInHierarchy && !mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            bool active = mb.gameObject.activeInHierarchy;
            bool on = mb.awoken && active && mb.enabled && !mb.destroyed;
            if (on && !mb.onEnabledCalled)
            {
                mb.onEnabledCalled = true;
                Call(mb, "OnEnable");
            }
            else if (!on && mb.onEnabledCalled)
            {
                mb.onEnabledCalled = false;
                Call(mb, "OnDisable");
            }
            if (!active) StopRoutines(mb);
        }

        internal static void RefreshTree(GameObject go)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray()) Refresh(mb);
            foreach (Transform child in go.transform.children.ToArray()) RefreshTree(child.gameObject);
        }

        #endregion

        #region Coroutines and timers

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            if (!owner.gameObject.activeInHierarchy || !owner.gameObject.inScene)
            {
                Report(new InvalidOperationException($"Coroutine couldn't be started because {owner.name} is inactive"));
                c.done = true;
                return c;
            }
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopRoutines(MonoBehaviour mb)
        {
            foreach (Coroutine c in coroutines)
                if (c.owner == (object)mb) c.done = true;
        }

        /// <summary>Runs the routine to its next yield and records what it waits for.</summary>
        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                bool more;
                try { more = c.routine.MoveNext(); }
                catch (Exception e)
                {
                    Report(e);
                    more = false;
                }
                if (c.done) return;
                if (!more)
                {
                    c.done = true;
                    return;
                }
                c.resumeFrame = frameCount + 1;
                c.resumeTime = 0;
                c.waitFor = null;
                switch (c.routine.Current)
                {
                    case WaitForSeconds w:
                        c.resumeTime = time + w.seconds;
                        return;
                    case Coroutine other:
                        c.waitFor = other;
                        return;
                    case IEnumerator nested:
                        c.waitFor = StartRoutine(c.owner, nested);
                        return;
                    default:
                        return;
                }
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) c.done = true;
                else if (frameCount >= c.resumeFrame && time + Eps >= c.resumeTime && (c.waitFor == null || c.waitFor.done)) Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        /// <summary>Runs the action once after delay seconds of scaled time (Invoke, animation events).</summary>
        internal static void Schedule(float delay, Action act) => timers.Add((time + delay, timerSeq++, act));

        static void RunTimers()
        {
            var due = timers.Where(t => t.due <= time + Eps).OrderBy(t => t.due).ThenBy(t => t.seq).ToList();
            timers.RemoveAll(t => t.due <= time + Eps);
            foreach (var t in due)
            {
                try { t.act(); }
                catch (Exception e) { Report(e); }
            }
        }

        #endregion

        #region Destroy

        static void RunDestroys()
        {
            while (true)
            {
                var due = delayedDestroys.Where(d => d.due <= time + Eps).ToList();
                if (due.Count == 0) break;
                delayedDestroys.RemoveAll(d => d.due <= time + Eps);
                foreach (var d in due) DestroyNow(d.obj);
            }
            behaviours.RemoveAll(mb => mb.destroyed);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyComponent(c);
                go.transform.parentTransform?.children.Remove(go.transform);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else if (!(obj is Component)) obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb && silent == 0)
            {
                if (mb.onEnabledCalled)
                {
                    mb.onEnabledCalled = false;
                    Call(mb, "OnDisable");
                }
                if (mb.awoken) Call(mb, "OnDestroy");
            }
            c.destroyed = true;
            if (c is MonoBehaviour m) StopRoutines(m);
        }

        #endregion
    }
}
