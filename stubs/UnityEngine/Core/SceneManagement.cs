// Stand-in for Unity's UnityEngine.SceneManagement: scenes are a registered table of root component types, loaded
// and unloaded on the frame loop (the scene files themselves are not part of the project).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        private readonly string _name;

        internal Scene(string name)
        {
            _name = name;
        }

        public string name
        {
            get { return _name; }
        }

        public bool isLoaded
        {
            get { return _name != null && SceneManager.Loaded.Contains(_name); }
        }

        public bool IsValid()
        {
            return _name != null && (SceneManager.Loaded.Contains(_name) || _name == SceneManager.DontDestroyOnLoadScene);
        }

        public static bool operator ==(Scene a, Scene b)
        {
            return a._name == b._name;
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return a._name != b._name;
        }

        public override bool Equals(object other)
        {
            return other is Scene && this == (Scene)other;
        }

        public override int GetHashCode()
        {
            return _name == null ? 0 : _name.GetHashCode();
        }

    }

    public static class SceneManager
    {
        internal const string DontDestroyOnLoadScene = "DontDestroyOnLoad";
        internal static readonly List<string> Loaded = new List<string>();
        private static readonly Dictionary<string, Type[]> Table = new Dictionary<string, Type[]>();
        private static readonly List<KeyValuePair<AsyncOperation, Action>> Pending = new List<KeyValuePair<AsyncOperation, Action>>();
        private static string _active = "";

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static int sceneCount
        {
            get { return Loaded.Count; }
        }

        internal static void Register(string name, Type[] rootTypes)
        {
            Table[name] = rootTypes;
        }

        internal static void Reset()
        {
            Loaded.Clear();
            Pending.Clear();
            _active = "";
        }

        public static Scene GetActiveScene()
        {
            return new Scene(_active);
        }

        public static Scene GetSceneByName(string name)
        {
            name = NameOf(name);
            return Loaded.Contains(name) ? new Scene(name) : new Scene(null);
        }

        /// <summary>Loads at the start of the next frame, as Unity does.</summary>
        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Queue(sceneName, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return Queue(sceneName, mode);
        }

        [Obsolete("Use SceneManager.UnloadSceneAsync.")]
        public static bool UnloadScene(string sceneName)
        {
            sceneName = NameOf(sceneName);
            if (!Loaded.Contains(sceneName))
            {
                return false;
            }
            Unload(sceneName);
            return true;
        }

        /// <summary>
        /// Unlike Unity, which returns null for a scene that is not valid, this stub always returns
        /// an operation and queues the unload even for a name that is not loaded; the queued unload
        /// then destroys no roots and leaves the loaded list unchanged.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            sceneName = NameOf(sceneName);
            AsyncOperation operation = new AsyncOperation();
            Pending.Add(new KeyValuePair<AsyncOperation, Action>(operation, () => Unload(sceneName)));
            return operation;
        }

        /// <summary>
        /// A scene is named by its name or by its asset path ("Assets/Scenes/X.unity"), as in Unity.
        /// </summary>
        private static string NameOf(string sceneNameOrPath)
        {
            string name = sceneNameOrPath ?? "";
            name = name.Substring(name.LastIndexOf('/') + 1);
            return name.EndsWith(".unity", StringComparison.Ordinal) ? name.Substring(0, name.Length - 6) : name;
        }

        private static AsyncOperation Queue(string sceneName, LoadSceneMode mode)
        {
            sceneName = NameOf(sceneName);
            if (!Table.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            AsyncOperation operation = new AsyncOperation();
            Pending.Add(new KeyValuePair<AsyncOperation, Action>(operation, () => LoadNow(sceneName, mode)));
            return operation;
        }

        internal static void ProcessPending()
        {
            while (Pending.Count > 0)
            {
                KeyValuePair<AsyncOperation, Action> next = Pending[0];
                Pending.RemoveAt(0);
                next.Value();
                next.Key.Complete();
            }
        }

        /// <summary>A root object of a loaded scene holding that component, as the scene file holds its objects (the start
        /// program's roots, and the components a developer drops on an object of the scene).</summary>
        public static GameObject AddRoot(Type componentType, string sceneName)
        {
            GameObject root = new GameObject(componentType.Name, false);
            root.SceneName = sceneName;
            root.IsPlaceholder = true;
            root.AddComponent(componentType);
            return root;
        }

        /// <summary>Loads a registered scene at once: the start program uses it for the first scene.</summary>
        public static void LoadNow(string sceneName, LoadSceneMode mode)
        {
            sceneName = NameOf(sceneName);
            if (mode == LoadSceneMode.Single)
            {
                foreach (string loaded in Loaded.ToArray())
                {
                    Unload(loaded);
                }
            }
            // A name is listed once here, so loading the same scene additively again adds a second
            // set of roots under the one name, where Unity would load a second, separate scene
            // instance.
            if (!Loaded.Contains(sceneName))
            {
                Loaded.Add(sceneName);
            }
            if (mode == LoadSceneMode.Single || _active == "")
            {
                _active = sceneName;
                Time.LevelLoadTime = Time.time;
            }
            foreach (Type rootType in Table[sceneName])
            {
                AddRoot(rootType, sceneName);
            }
            Action<Scene, LoadSceneMode> handler = sceneLoaded;
            if (handler != null)
            {
                handler(new Scene(sceneName), mode);
            }
        }

        private static void Unload(string sceneName)
        {
            foreach (GameObject go in EngineLoop.LiveGameObjects())
            {
                if (ReferenceEquals(go.transform.parent, null) && go.SceneName == sceneName)
                {
                    Object.DestroyImmediate(go);
                }
            }
            Loaded.Remove(sceneName);
            if (_active == sceneName)
            {
                _active = Loaded.Count > 0 ? Loaded[0] : "";
            }
        }
    }
}
