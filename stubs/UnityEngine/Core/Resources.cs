// Stand-in for Unity's UnityEngine.Resources and TextAsset: text assets are read from the Resources folder beside the
// program (src/Resources copied to the output); any other asset is a blank placeholder named after its path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] _bytes;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            _bytes = Encoding.UTF8.GetBytes(text ?? "");
        }

        internal TextAsset(string name, byte[] bytes)
        {
            this.name = name;
            _bytes = bytes;
        }

        public string text
        {
            get
            {
                int skip = _bytes.Length >= 3 && _bytes[0] == 0xEF && _bytes[1] == 0xBB && _bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(_bytes, skip, _bytes.Length - skip);
            }
        }

        public byte[] bytes
        {
            get { return _bytes; }
        }

        public override string ToString()
        {
            return text;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            // Unity also runs the new instance's Awake and OnEnable; only the constructor runs
            // here.
            ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(type, true);
            instance.name = "";
            return instance;
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> Cache = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Type[]> PrefabRoots = new Dictionary<string, Type[]>();
        private static string _root;

        /// <summary>The folder that plays Assets/Resources; by default "Resources" beside the program.</summary>
        public static string RootPath
        {
            get { return _root ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
            set { _root = value; }
        }

        /// <summary>What a prefab whose content is missing holds on its root: its placeholder is made with these components and grows no other (the start program registers them, as it registers scenes).</summary>
        public static void RegisterPrefab(string name, params Type[] rootTypes)
        {
            PrefabRoots[name] = rootTypes;
        }

        internal static void ClearCache()
        {
            Cache.Clear();
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.FullName + ":" + path;
            Object cached;
            if (Cache.TryGetValue(key, out cached) && cached)
            {
                return cached;
            }
            Object asset = Create(path, systemTypeInstance);
            if (asset != null)
            {
                Cache[key] = asset;
            }
            return asset;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> found = new List<T>();
            // Only files read as TextAsset are listed; for any other T the result is empty, while
            // Unity returns each asset of that type in the folder.
            if (typeof(T) == typeof(TextAsset) || typeof(T) == typeof(Object))
            {
                string dir = Path.Combine(RootPath, path);
                if (Directory.Exists(dir))
                {
                    string[] files = Directory.GetFiles(dir);
                    Array.Sort(files, StringComparer.Ordinal);
                    foreach (string file in files)
                    {
                        found.Add((T)(Object)new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file)));
                    }
                }
            }
            return found.ToArray();
        }

        public static Object[] LoadAll(string path)
        {
            return LoadAll<Object>(path);
        }

        public static ResourceRequest LoadAsync(string path)
        {
            return LoadAsync(path, typeof(Object));
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return LoadAsync(path, typeof(T));
        }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // The load finishes before the request is returned, so it is already done; in Unity a
            // ResourceRequest loads in the background.
            ResourceRequest request = new ResourceRequest(Load(path, type));
            request.Complete();
            return request;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation operation = new AsyncOperation();
            operation.Complete();
            return operation;
        }

        private static Object Create(string path, Type type)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                string file = FindFile(path);
                if (file != null)
                {
                    return new TextAsset(name, File.ReadAllBytes(file));
                }
                if (type == typeof(TextAsset))
                {
                    return null;
                }
            }
            // Where Unity returns null for a path with no asset, a blank GameObject placeholder is
            // made here, with any registered root components added.
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject placeholder = new GameObject(name, true);
                placeholder.IsPlaceholder = true;
                placeholder.PrefabFrame = Time.frameCount;
                Type[] rootTypes;
                if (PrefabRoots.TryGetValue(name, out rootTypes))
                {
                    // Its root's content is known: it grows nothing more (its wired children still do).
                    placeholder.IsPlaceholder = false;
                    foreach (Type rootType in rootTypes)
                    {
                        placeholder.AddComponent(rootType);
                    }
                }
                return type == typeof(Object) || type == typeof(GameObject) ? (Object)placeholder : placeholder.GetComponent(type);
            }
            if (type.IsAbstract || type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
                | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
            {
                return null;
            }
            // Unity returns null when nothing is at the path; here any other type with a
            // parameterless constructor gives a new blank instance named after the last path
            // segment.
            Object art = (Object)Activator.CreateInstance(type, true);
            art.name = name;
            return art;
        }

        private static string FindFile(string path)
        {
            string dir = Path.GetDirectoryName(Path.Combine(RootPath, path));
            string name = Path.GetFileName(path);
            if (!Directory.Exists(dir))
            {
                return null;
            }
            foreach (string file in Directory.GetFiles(dir))
            {
                if (Path.GetFileNameWithoutExtension(file) == name)
                {
                    return file;
                }
            }
            return null;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        private readonly Object _asset;

        internal ResourceRequest(Object asset)
        {
            _asset = asset;
        }

        public Object asset
        {
            get { return _asset; }
        }
    }
}
