// Stand-in for Unity's UnityEngine engine API: the frame loop (lifecycle, coroutines, destroys), Time and Input.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    // Host-facing frame driver; not a Unity type.
    public static class Engine
    {
        internal static readonly ConcurrentQueue<Action> MainThreadQueue = new ConcurrentQueue<Action>();
        internal static readonly List<GameObject> GameObjects = new List<GameObject>();
        internal static readonly List<Collider> Colliders = new List<Collider>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static bool inEndOfFrame;

        public static event Action Resetting;

        // Runs one whole frame of the given length.
        public static void Step(float deltaTime)
        {
            // Destroys asked for between frames (the host's input) end the frame that input belonged to.
            ProcessDestroys();
            Time.Advance(deltaTime);
            for (int n = MainThreadQueue.Count; n > 0 && MainThreadQueue.TryDequeue(out Action action); n--)
            {
                Run(action);
            }
            RunStarts();
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.lifecycle.Update != null && CanRun(mb))
                {
                    Run(mb.lifecycle.Update);
                }
            }
            RunCoroutines();
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.lifecycle.LateUpdate != null && CanRun(mb))
                {
                    Run(mb.lifecycle.LateUpdate);
                }
            }
            inEndOfFrame = true;
            RunCoroutines();
            inEndOfFrame = false;
            ProcessDestroys();
            Input.EndFrame();
        }

        // Destroys every object at once (calling OnDestroy) and clears all engine state except PlayerPrefs.
        public static void Reset()
        {
            foreach (GameObject go in GameObjects.ToArray())
            {
                if (!go.destroyed && (object)go.transform.parentTransform == null)
                {
                    DestroyNow(go);
                }
            }
            foreach (Object obj in destroyQueue.ToArray())
            {
                obj.destroyed = true;
            }
            GameObjects.Clear();
            Colliders.Clear();
            behaviours.Clear();
            pendingStarts.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            MainThreadQueue.Clear();
            Time.Reset();
            Input.EndFrame();
            SceneManagement.SceneManager.Clear();
            Resetting?.Invoke();
        }

        internal static void Register(GameObject go)
        {
            GameObjects.Add(go);
        }

        internal static void Register(Component component)
        {
            if (component is MonoBehaviour mb)
            {
                mb.lifecycle = Lifecycle.For(mb);
                behaviours.Add(mb);
            }
            if (component is Collider collider)
            {
                Colliders.Add(collider);
            }
        }

        internal static void Awaken(Component component)
        {
            MonoBehaviour mb = component as MonoBehaviour;
            if (mb == null || mb.awoken)
            {
                return;
            }
            mb.awoken = true;
            pendingStarts.Add(mb);
            if (mb.lifecycle.Awake != null)
            {
                Run(mb.lifecycle.Awake);
            }
        }

        // Called when a GameObject's activeInHierarchy may have changed (SetActive or a new parent).
        internal static void OnHierarchyActivityChanged(GameObject go)
        {
            if (go.activeInHierarchy)
            {
                Wake(go);
            }
            else
            {
                StopTree(go);
            }
        }

        private static void Wake(GameObject go)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (!c.destroyed)
                {
                    Awaken(c);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Wake(child.gameObject);
            }
        }

        private static void StopTree(GameObject go)
        {
            foreach (Component c in go.components)
            {
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(mb);
                }
            }
            foreach (Transform child in go.transform.children)
            {
                StopTree(child.gameObject);
            }
        }

        private static bool CanRun(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.started && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        private static void RunStarts()
        {
            bool progressed = true;
            while (progressed)
            {
                progressed = false;
                foreach (MonoBehaviour mb in pendingStarts.ToArray())
                {
                    if (mb.destroyed)
                    {
                        pendingStarts.Remove(mb);
                        continue;
                    }
                    if (!mb.enabled || !mb.gameObject.activeInHierarchy)
                    {
                        continue;
                    }
                    pendingStarts.Remove(mb);
                    mb.started = true;
                    progressed = true;
                    if (mb.lifecycle.Start != null)
                    {
                        Run(mb.lifecycle.Start);
                    }
                    else if (mb.lifecycle.StartRoutine != null)
                    {
                        IEnumerator routine = null;
                        Run(() => routine = mb.lifecycle.StartRoutine());
                        if (routine != null)
                        {
                            StartCoroutine(mb, routine);
                        }
                    }
                }
            }
        }

        internal static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // Destroy takes effect at the end of the frame (or, between frames, before the next one).
        internal static void QueueDestroy(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. Destroy the game object instead.");
                return;
            }
            if (!destroyQueue.Contains(obj))
            {
                destroyQueue.Add(obj);
            }
        }

        private static void ProcessDestroys()
        {
            if (destroyQueue.Count == 0)
            {
                return;
            }
            while (destroyQueue.Count > 0)
            {
                Object[] batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object obj in batch)
                {
                    DestroyNow(obj);
                }
            }
            GameObjects.RemoveAll(go => go.destroyed);
            Colliders.RemoveAll(c => c.destroyed);
            behaviours.RemoveAll(mb => mb.destroyed);
            pendingStarts.RemoveAll(mb => mb.destroyed);
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                List<GameObject> tree = new List<GameObject>();
                CollectTree(go, tree);
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        CallOnDestroy(c);
                    }
                }
                Transform parent = go.transform.parentTransform;
                if ((object)parent != null)
                {
                    parent.children.Remove(go.transform);
                    go.transform.parentTransform = null;
                }
                foreach (GameObject g in tree)
                {
                    g.destroyed = true;
                    foreach (Component c in g.components)
                    {
                        MarkDestroyed(c);
                    }
                }
            }
            else if (obj is Component component)
            {
                CallOnDestroy(component);
                component.gameObject.components.Remove(component);
                MarkDestroyed(component);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void CollectTree(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.children)
            {
                CollectTree(child.gameObject, tree);
            }
        }

        private static void CallOnDestroy(Component c)
        {
            if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed && mb.lifecycle.OnDestroy != null)
            {
                Run(mb.lifecycle.OnDestroy);
            }
        }

        private static void MarkDestroyed(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines)
            {
                if (ReferenceEquals(co.owner, owner))
                {
                    co.finished = true;
                }
            }
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.finished && IsReady(co))
                {
                    Advance(co);
                }
            }
            coroutines.RemoveAll(co => co.finished);
        }

        private static bool IsReady(Coroutine co)
        {
            object wait = co.waitingOn;
            if (wait is WaitForEndOfFrame)
            {
                return inEndOfFrame && Time.frameCount >= co.resumeFrame;
            }
            if (inEndOfFrame || Time.frameCount < co.resumeFrame)
            {
                return false;
            }
            if (wait is WaitForSeconds)
            {
                return Time.time >= co.resumeTime;
            }
            if (wait is Coroutine inner)
            {
                return inner.finished;
            }
            if (wait is AsyncOperation operation)
            {
                return operation.isDone;
            }
            return true;
        }

        private static void Advance(Coroutine co)
        {
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more && !co.finished)
            {
                co.finished = true;
                // Like Unity, a coroutine waiting on this one goes on at once.
                foreach (Coroutine waiter in coroutines.ToArray())
                {
                    if (!waiter.finished && ReferenceEquals(waiter.waitingOn, co))
                    {
                        Advance(waiter);
                    }
                }
            }
            if (co.finished)
            {
                return;
            }
            object current = co.routine.Current;
            co.waitingOn = current;
            co.resumeFrame = Time.frameCount + 1;
            if (current is WaitForSeconds wait)
            {
                co.resumeTime = Time.time + wait.seconds;
            }
            else if (current is WaitForEndOfFrame && !inEndOfFrame)
            {
                co.resumeFrame = Time.frameCount;
            }
        }
    }

    // Lifecycle methods of a MonoBehaviour, found by reflection (private or public, on the class or a base class).
    internal sealed class Lifecycle
    {
        private static readonly Dictionary<Type, MethodInfo[]> cache = new Dictionary<Type, MethodInfo[]>();
        private static readonly string[] names = { "Awake", "Start", "Update", "LateUpdate", "OnDestroy" };

        public Action Awake;
        public Action Start;
        public Func<IEnumerator> StartRoutine;
        public Action Update;
        public Action LateUpdate;
        public Action OnDestroy;

        public static Lifecycle For(MonoBehaviour mb)
        {
            MethodInfo[] methods;
            lock (cache)
            {
                if (!cache.TryGetValue(mb.GetType(), out methods))
                {
                    methods = new MethodInfo[names.Length];
                    for (int i = 0; i < names.Length; i++)
                    {
                        methods[i] = Find(mb.GetType(), names[i]);
                    }
                    cache[mb.GetType()] = methods;
                }
            }
            Lifecycle l = new Lifecycle();
            l.Awake = Bind(mb, methods[0]);
            l.Start = Bind(mb, methods[1]);
            if (methods[1] != null && methods[1].ReturnType == typeof(IEnumerator))
            {
                l.StartRoutine = (Func<IEnumerator>)Delegate.CreateDelegate(typeof(Func<IEnumerator>), mb, methods[1]);
            }
            l.Update = Bind(mb, methods[2]);
            l.LateUpdate = Bind(mb, methods[3]);
            l.OnDestroy = Bind(mb, methods[4]);
            return l;
        }

        private static MethodInfo Find(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, flags, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    return m;
                }
            }
            return null;
        }

        private static Action Bind(MonoBehaviour mb, MethodInfo method)
        {
            if (method == null || method.ReturnType != typeof(void))
            {
                return null;
            }
            return (Action)Delegate.CreateDelegate(typeof(Action), mb, method);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool finished;
        internal object waitingOn;
        internal int resumeFrame;
        internal float resumeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public static class Time
    {
        private static double scaledTime;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get { return (float)scaledTime; } }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            scaledTime += deltaTime;
            frameCount++;
        }

        internal static void Reset()
        {
            scaledTime = 0;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static readonly HashSet<int> buttonsDown = new HashSet<int>();
        private static readonly HashSet<int> buttonsUp = new HashSet<int>();

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        public static bool GetMouseButtonDown(int button) { return buttonsDown.Contains(button); }

        public static bool GetMouseButtonUp(int button) { return buttonsUp.Contains(button); }

        // Host-facing: the key is down during the next Step only.
        public static void PressKey(KeyCode key) { keysDown.Add(key); }

        // Host-facing: the button goes down and up during the next Step only.
        public static void PressMouseButton(int button)
        {
            buttonsDown.Add(button);
            buttonsUp.Add(button);
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            buttonsDown.Clear();
            buttonsUp.Clear();
        }
    }

    public enum KeyCode
    {
        Space = 32,
        P = 112,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276
    }
}
