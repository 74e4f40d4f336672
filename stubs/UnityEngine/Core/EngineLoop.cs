// Stand-in for the Unity player's engine core: the frame loop, the lifecycle messages found by reflection, coroutines,
// destruction, scene wiring of serialized fields and the GAME_SERVER setting. The start program and tests drive it.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>Simulated seconds that pass each frame.</summary>
        public const float FrameStep = 1f / 30f;

        private const int MaxWireDepth = 5;
        private const int SpriteSetSize = 7;
        private const BindingFlags InstanceMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, float>> DestroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly ConcurrentQueue<Action> Posted = new ConcurrentQueue<Action>();
        private static readonly Dictionary<string, MethodInfo> MethodCache = new Dictionary<string, MethodInfo>();
        private static readonly Dictionary<Coroutine, int> WaitFrames = new Dictionary<Coroutine, int>();
        private static int _pendingRequests;
        private static readonly List<Behaviour> Wiring = new List<Behaviour>();
        private static string _dataPath;

        static EngineLoop()
        {
            GameServer = Environment.GetEnvironmentVariable("GAME_SERVER");
        }

        /// <summary>Set by Application.Quit: the loop stops.</summary>
        public static bool QuitRequested { get; private set; }

        /// <summary>The origin (scheme, host, port) that replaces the origin of every URL whose host is under "example".</summary>
        public static string GameServer { get; set; }

        /// <summary>Application.persistentDataPath.</summary>
        public static string DataPath
        {
            get
            {
                if (_dataPath == null)
                {
                    // Defaults to a folder under the system temp directory, unlike Unity, which
                    // uses a per-application folder chosen by the platform.
                    _dataPath = Path.Combine(Path.GetTempPath(), "unity-player-data");
                }
                Directory.CreateDirectory(_dataPath);
                return _dataPath;
            }
            set { _dataPath = value; }
        }

        /// <summary>True while a network request is in flight.</summary>
        public static bool NetworkBusy
        {
            get { return Volatile.Read(ref _pendingRequests) > 0; }
        }

        /// <summary>Destroys every object and starts a fresh engine state (scene table kept).</summary>
        public static void Reset()
        {
            foreach (GameObject go in Objects.ToArray())
            {
                if (!go.IsDestroyed && ReferenceEquals(go.transform.parent, null))
                {
                    DestroyNow(go);
                }
            }
            Objects.Clear();
            Coroutines.Clear();
            WaitFrames.Clear();
            DestroyQueue.Clear();
            Action ignored;
            while (Posted.TryDequeue(out ignored))
            {
            }
            QuitRequested = false;
            Time.Reset();
            Input.Reset();
            SceneManager.Reset();
            PlayerPrefs.Reload();
            Resources.ClearCache();
        }

        private static readonly List<KeyValuePair<Type, Action<Component>>> Contents = new List<KeyValuePair<Type, Action<Component>>>();

        /// <summary>
        /// Registers what a scene or prefab holds for components of a type beyond what wiring gives (list entries,
        /// sizes, values set in the editor): the fill runs on each such component when it is added, after wiring and
        /// before Awake. The start program registers these, as it registers scenes.
        /// </summary>
        public static void RegisterContent(Type componentType, Action<Component> fill)
        {
            Contents.Add(new KeyValuePair<Type, Action<Component>>(componentType, fill));
        }

        /// <summary>Registers a scene: its name and the component types of its root objects, one root each.</summary>
        public static void RegisterScene(string name, params Type[] rootTypes)
        {
            SceneManager.Register(name, rootTypes);
        }

        public static void Quit()
        {
            if (QuitRequested)
            {
                return;
            }
            QuitRequested = true;
            Broadcast("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        /// <summary>Runs frames until the condition holds or maxSeconds of simulated time pass; returns the condition.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            float end = Time.unscaledTime + maxSeconds;
            while (!condition())
            {
                if (QuitRequested || Time.unscaledTime >= end)
                {
                    return condition();
                }
                Step();
            }
            return true;
        }

        public static void RunFor(float seconds)
        {
            RunUntil(() => false, seconds);
        }

        /// <summary>Runs one frame: Start, Update, coroutines, LateUpdate, OnGUI, end-of-frame coroutines, destruction.</summary>
        public static void Step()
        {
            if (NetworkBusy)
            {
                Thread.Sleep(5);
            }
            Time.Advance(FrameStep);
            Action action;
            while (Posted.TryDequeue(out action))
            {
                Guard(action);
            }
            SceneManager.ProcessPending();

            List<Behaviour> behaviours = ActiveBehaviours();
            foreach (Behaviour b in behaviours)
            {
                if (!b.Started && IsLive(b))
                {
                    b.Started = true;
                    IEnumerator routine = CallLifecycle(b, "Start") as IEnumerator;
                    if (routine != null && b is MonoBehaviour)
                    {
                        StartCoroutine((MonoBehaviour)b, routine);
                    }
                }
            }
            foreach (Behaviour b in behaviours)
            {
                if (b.Started && IsLive(b))
                {
                    CallLifecycle(b, "Update");
                }
            }
            RunCoroutines(false);
            foreach (Behaviour b in behaviours)
            {
                if (b.Started && IsLive(b))
                {
                    CallLifecycle(b, "LateUpdate");
                }
            }
            foreach (Behaviour b in behaviours)
            {
                if (b.Started && IsLive(b))
                {
                    CallLifecycle(b, "OnGUI");
                }
            }
            RunCoroutines(true);
            ProcessDestroyQueue();
            Input.EndFrame();
        }

        /// <summary>Queues an action to run on the main loop at the start of the next frame (network completions).</summary>
        public static void Post(Action action)
        {
            Posted.Enqueue(action);
        }

        public static void BeginRequest()
        {
            Interlocked.Increment(ref _pendingRequests);
        }

        public static void EndRequest()
        {
            Interlocked.Decrement(ref _pendingRequests);
        }

        /// <summary>Replaces the origin of a URL whose host is under "example" with GameServer (ws/wss keep their kind).</summary>
        public static string RewriteUrl(string url)
        {
            Uri uri;
            Uri server;
            if (string.IsNullOrEmpty(GameServer) || string.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out uri)
                || !Uri.TryCreate(GameServer, UriKind.Absolute, out server))
            {
                return url;
            }
            string host = uri.Host.ToLowerInvariant();
            if (host != "example" && !host.EndsWith(".example", StringComparison.Ordinal))
            {
                return url;
            }
            string scheme = server.Scheme;
            if (uri.Scheme == "ws" || uri.Scheme == "wss")
            {
                scheme = server.Scheme == "https" ? "wss" : "ws";
            }
            return scheme + "://" + server.Authority + uri.PathAndQuery + uri.Fragment;
        }

        /// <summary>Sends a message with an optional argument to every live behaviour that has it.</summary>
        public static void Broadcast(string message, object argument)
        {
            foreach (Behaviour b in ActiveBehaviours())
            {
                MethodInfo method = FindMethod(b.GetType(), message, argument == null ? 0 : 1);
                if (method != null)
                {
                    Invoke(b, method, argument == null ? null : new[] { argument });
                }
            }
        }

        internal static void Register(GameObject go)
        {
            Objects.Add(go);
        }

        internal static IEnumerable<GameObject> LiveGameObjects()
        {
            foreach (GameObject go in Objects.ToArray())
            {
                if (!go.IsDestroyed)
                {
                    yield return go;
                }
            }
        }

        internal static IEnumerable<Object> LiveObjectsOfType(Type type)
        {
            foreach (GameObject go in LiveGameObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                }
                foreach (Component c in go.Components.ToArray())
                {
                    if (type.IsInstanceOfType(c) && !c.IsDestroyed)
                    {
                        yield return c;
                    }
                }
            }
        }

        private static bool IsLive(Behaviour b)
        {
            return !b.IsDestroyed && b.enabled && b.gameObject != null && b.gameObject.activeInHierarchy;
        }

        private static List<Behaviour> ActiveBehaviours()
        {
            List<Behaviour> list = new List<Behaviour>();
            foreach (GameObject go in Objects.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.Components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b != null && b.Awoken && IsLive(b))
                    {
                        list.Add(b);
                    }
                }
            }
            return list;
        }

        // ---- components and lifecycle ----

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == typeof(Transform))
            {
                return go.transform;
            }
            if (type == typeof(RectTransform))
            {
                return ReplaceWithRectTransform(go);
            }
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in new[] { required.m_Type0, required.m_Type1, required.m_Type2 })
                {
                    if (t != null && go.FindComponent(t) == null)
                    {
                        AddComponent(go, t);
                    }
                }
            }
            Component component = (Component)Activator.CreateInstance(type, true);
            go.AttachComponent(component);
            Behaviour behaviour = component as Behaviour;
            if (behaviour != null)
            {
                Wire(behaviour);
                foreach (KeyValuePair<Type, Action<Component>> content in Contents.ToArray())
                {
                    if (content.Key.IsInstanceOfType(behaviour))
                    {
                        content.Value(behaviour);
                    }
                }
                if (go.activeInHierarchy && !behaviour.IsDestroyed)
                {
                    behaviour.Awoken = true;
                    CallLifecycle(behaviour, "Awake");
                    if (behaviour.enabled && go.activeInHierarchy && !behaviour.IsDestroyed)
                    {
                        CallLifecycle(behaviour, "OnEnable");
                    }
                }
            }
            return component;
        }

        internal static RectTransform ReplaceWithRectTransform(GameObject go)
        {
            Transform old = go.transform;
            RectTransform rect = old as RectTransform;
            if (rect != null)
            {
                return rect;
            }
            rect = new RectTransform();
            rect.localPosition = old.localPosition;
            rect.localRotation = old.localRotation;
            rect.localScale = old.localScale;
            Transform parent = old.parent;
            if (!ReferenceEquals(parent, null))
            {
                int index = parent.Children.IndexOf(old);
                parent.Children[index] = rect;
                rect.ParentField = parent;
            }
            foreach (Transform child in old.Children)
            {
                child.ParentField = rect;
                rect.Children.Add(child);
            }
            go.Components.Remove(old);
            go.Components.Insert(0, rect);
            rect.Owner = go;
            go.SetTransform(rect);
            old.IsDestroyed = true;
            return rect;
        }

        /// <summary>Applies a change to a hierarchy and sends Awake/OnEnable/OnDisable to what it (de)activates.</summary>
        internal static void ChangeHierarchy(GameObject root, Action change)
        {
            List<GameObject> nodes = new List<GameObject>();
            CollectTree(root.transform, nodes);
            bool[] before = new bool[nodes.Count];
            for (int i = 0; i < nodes.Count; i++)
            {
                before[i] = nodes[i].activeInHierarchy;
            }
            change();
            for (int i = 0; i < nodes.Count; i++)
            {
                GameObject node = nodes[i];
                if (node.IsDestroyed || node.activeInHierarchy == before[i])
                {
                    continue;
                }
                foreach (Component c in node.Components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b == null || b.IsDestroyed)
                    {
                        continue;
                    }
                    if (before[i])
                    {
                        if (b.enabled && b.Awoken)
                        {
                            CallLifecycle(b, "OnDisable");
                        }
                        StopCoroutinesOf(b);
                    }
                    else if (node.activeInHierarchy)
                    {
                        if (!b.Awoken)
                        {
                            b.Awoken = true;
                            CallLifecycle(b, "Awake");
                        }
                        if (b.enabled && node.activeInHierarchy && !b.IsDestroyed)
                        {
                            CallLifecycle(b, "OnEnable");
                        }
                    }
                }
            }
        }

        private static void CollectTree(Transform t, List<GameObject> into)
        {
            into.Add(t.gameObject);
            foreach (Transform child in t.Children.ToArray())
            {
                CollectTree(child, into);
            }
        }

        /// <summary>Calls a parameterless lifecycle method by name if the behaviour's class has one; returns its result.</summary>
        internal static object CallLifecycle(Behaviour b, string name)
        {
            MethodInfo method = FindMethod(b.GetType(), name, 0);
            return method == null ? null : Invoke(b, method, null);
        }

        internal static object CallByName(MonoBehaviour b, string name, object argument)
        {
            MethodInfo method = FindMethod(b.GetType(), name, argument == null ? 0 : 1) ?? FindMethod(b.GetType(), name, 0);
            if (method == null)
            {
                Debug.LogError("Trying to call method " + b.GetType().Name + "." + name + " that does not exist.");
                return null;
            }
            return Invoke(b, method, method.GetParameters().Length == 0 ? null : new[] { argument });
        }

        private static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            string key = type.AssemblyQualifiedName + "|" + name + "|" + parameterCount;
            MethodInfo found;
            if (MethodCache.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(InstanceMembers))
                {
                    if (m.Name == name && m.GetParameters().Length == parameterCount && !m.ContainsGenericParameters)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            MethodCache[key] = found;
            return found;
        }

        /// <summary>Invokes a script method; an exception is logged and the loop goes on, as in Unity.</summary>
        internal static object Invoke(object target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        private static void Guard(Action action)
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

        // ---- scene wiring ----

        /// <summary>Fills the still-null serialized fields as a scene or prefab would have.</summary>
        private static void Wire(Behaviour component)
        {
            if (Wiring.Count >= MaxWireDepth)
            {
                return;
            }
            Wiring.Add(component);
            try
            {
                FillFields(component, component.GetType(), component.transform, 0);
            }
            finally
            {
                Wiring.RemoveAt(Wiring.Count - 1);
            }
        }

        private static bool IsEngineType(Type t)
        {
            return t == typeof(object) || t.Assembly == typeof(EngineLoop).Assembly || t.Assembly.GetName().Name == "Plugins";
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false)
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
        }

        private static void FillFields(object target, Type type, Transform owner, int nesting)
        {
            for (Type t = type; t != null && !IsEngineType(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(InstanceMembers))
                {
                    if (!IsSerialized(f) || f.FieldType.IsValueType || f.GetValue(target) != null)
                    {
                        continue;
                    }
                    object value = MakeFieldValue(f, owner, nesting);
                    if (value != null)
                    {
                        f.SetValue(target, value);
                    }
                }
            }
        }

        private static object MakeFieldValue(FieldInfo f, Transform owner, int nesting)
        {
            Type ft = f.FieldType;
            if (ft == typeof(string))
            {
                return "";
            }
            if (ft == typeof(Sprite[]))
            {
                // The scenes' sprite sets are indexed by faction (seven); a blank set stands in for the art.
                Sprite[] set = new Sprite[SpriteSetSize];
                for (int i = 0; i < set.Length; i++)
                {
                    set[i] = new Sprite { name = f.Name + i };
                }
                return set;
            }
            if (ft == typeof(Material))
            {
                // A scene's material: a blank one named after the field, as the art placeholders are.
                return new Material { name = f.Name };
            }
            if (ft.IsArray)
            {
                return Array.CreateInstance(ft.GetElementType(), 0);
            }
            if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Activator.CreateInstance(ft);
            }
            if (ft == typeof(GameObject))
            {
                // It sits in a UI rectangle, its panel: a UI object, whose transform is a RectTransform.
                return ReplaceWithRectTransform(NewChild(f.Name, owner)).gameObject;
            }
            if (typeof(Component).IsAssignableFrom(ft))
            {
                if (ft == typeof(Transform))
                {
                    return NewChild(f.Name, owner).transform;
                }
                if (ft.IsAbstract || ft.ContainsGenericParameters)
                {
                    return null;
                }
                // A reference to a component of the kind being wired above it is the prefab's own one: a prefab holds
                // no copy of itself (which would nest copies in copies).
                foreach (Behaviour outer in Wiring)
                {
                    if (ft.IsInstanceOfType(outer) && owner.IsChildOf(outer.transform))
                    {
                        return outer;
                    }
                }
                // Creates a new placeholder GameObject, inside a panel, under the owner and adds
                // the field's component type to it. This is nested up to MaxWireDepth levels
                // through Wiring. Unity creates no objects for an unassigned reference field.
                Component wired = NewChild(f.Name, owner).AddComponent(ft);
                if (wired.transform is RectTransform)
                {
                    // A UI object's panel is a UI object too: its RectTransform is what the object's layout reads.
                    ReplaceWithRectTransform(wired.transform.parent.gameObject);
                }
                return wired;
            }
            if (typeof(Object).IsAssignableFrom(ft) || typeof(Delegate).IsAssignableFrom(ft) || ft.IsInterface || ft.IsAbstract
                || nesting >= 2 || !ft.IsDefined(typeof(SerializableAttribute), false) || ft.GetConstructor(Type.EmptyTypes) == null)
            {
                return null;
            }
            object instance = Activator.CreateInstance(ft);
            FillFields(instance, ft, owner, nesting + 1);
            return instance;
        }

        /// <summary>
        /// A wired object sits in a blank panel of its own, as scene objects sit in panels, so that code hiding
        /// the object's parent hides only that panel. It stands in for missing scene content, like a placeholder.
        /// </summary>
        private static GameObject NewChild(string name, Transform owner)
        {
            GameObject panel = new GameObject(name + "Panel", owner.gameObject.IsAsset);
            // A panel is a UI rectangle, as the parents of a prefab's UI objects are.
            ReplaceWithRectTransform(panel);
            panel.transform.SetParent(owner, false);
            GameObject child = new GameObject(name, owner.gameObject.IsAsset);
            child.IsPlaceholder = true;
            child.transform.SetParent(panel.transform, false);
            return child;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.gameObject.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.Owner = owner;
            c.Routine = routine;
            c.Stack.Push(routine);
            Coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine c in Coroutines.ToArray())
            {
                if (c.Owner == owner && which(c))
                {
                    Finish(c);
                }
            }
        }

        private static void StopCoroutinesOf(Behaviour owner)
        {
            foreach (Coroutine c in Coroutines.ToArray())
            {
                if (ReferenceEquals(c.Owner, owner))
                {
                    Finish(c);
                }
            }
        }

        private static void Finish(Coroutine c)
        {
            c.Done = true;
            Coroutines.Remove(c);
            WaitFrames.Remove(c);
        }

        private static void Advance(Coroutine c)
        {
            while (!c.Done)
            {
                if (c.Stack.Count == 0)
                {
                    Finish(c);
                    return;
                }
                IEnumerator top = c.Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }
                if (c.Done)
                {
                    return;
                }
                if (!moved)
                {
                    c.Stack.Pop();
                    continue;
                }
                object current = top.Current;
                IEnumerator nested = current as IEnumerator;
                if (nested != null && !(current is CustomYieldInstruction))
                {
                    c.Stack.Push(nested);
                    continue;
                }
                c.Waiting = current;
                WaitFrames[c] = Time.frameCount;
                WaitForSeconds seconds = current as WaitForSeconds;
                if (seconds != null)
                {
                    c.ResumeAt = Time.time + seconds.Seconds;
                }
                return;
            }
        }

        private static bool IsReady(Coroutine c)
        {
            object w = c.Waiting;
            int waitFrame;
            bool laterFrame = !WaitFrames.TryGetValue(c, out waitFrame) || Time.frameCount > waitFrame;
            if (w is WaitForSeconds)
            {
                return laterFrame && Time.time >= c.ResumeAt;
            }
            CustomYieldInstruction custom = w as CustomYieldInstruction;
            if (custom != null)
            {
                return !custom.keepWaiting;
            }
            Coroutine other = w as Coroutine;
            if (other != null)
            {
                return other.Done;
            }
            AsyncOperation operation = w as AsyncOperation;
            if (operation != null)
            {
                return operation.isDone;
            }
            // Any other yielded value resumes on the next frame's Update pass. This includes null,
            // WaitForFixedUpdate and unknown objects. Unity resumes WaitForFixedUpdate after
            // FixedUpdate, which this loop never runs.
            return laterFrame;
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in Coroutines.ToArray())
            {
                if (c.Done)
                {
                    continue;
                }
                if (c.Owner.IsDestroyed || !c.Owner.gameObject.activeInHierarchy)
                {
                    Finish(c);
                    continue;
                }
                if ((c.Waiting is WaitForEndOfFrame) == endOfFrame && IsReady(c))
                {
                    Advance(c);
                }
            }
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        private static void ProcessDestroyQueue()
        {
            foreach (KeyValuePair<Object, float> entry in DestroyQueue.ToArray())
            {
                if (entry.Value <= Time.time)
                {
                    DestroyQueue.Remove(entry);
                    DestroyNow(entry.Key);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.IsDestroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                DestroyGameObject(go);
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
                return;
            }
            Component component = obj as Component;
            if (component != null)
            {
                Behaviour b = component as Behaviour;
                if (b != null && b.Awoken)
                {
                    if (b.enabled && component.gameObject.activeInHierarchy)
                    {
                        CallLifecycle(b, "OnDisable");
                    }
                    CallLifecycle(b, "OnDestroy");
                    StopCoroutinesOf(b);
                }
                component.gameObject.Components.Remove(component);
            }
            obj.IsDestroyed = true;
        }

        private static void DestroyGameObject(GameObject root)
        {
            List<GameObject> nodes = new List<GameObject>();
            CollectTree(root.transform, nodes);
            foreach (GameObject node in nodes)
            {
                if (!node.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in node.Components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b != null && b.Awoken && b.enabled && !b.IsDestroyed)
                    {
                        CallLifecycle(b, "OnDisable");
                    }
                }
            }
            foreach (GameObject node in nodes)
            {
                foreach (Component c in node.Components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b != null && b.Awoken && !b.IsDestroyed)
                    {
                        CallLifecycle(b, "OnDestroy");
                        StopCoroutinesOf(b);
                    }
                }
            }
            root.transform.DetachFromParent();
            foreach (GameObject node in nodes)
            {
                foreach (Component c in node.Components)
                {
                    c.IsDestroyed = true;
                }
                node.IsDestroyed = true;
                Objects.Remove(node);
            }
        }
    }
}
