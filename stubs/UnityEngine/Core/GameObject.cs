// Stand-in for Unity's UnityEngine.GameObject: active flags, components, lookup and messages.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Mirrors Unity's GameObject over a flat component list. Each object that is not an asset
    /// records the active scene and registers with the engine loop. Parent and child searches walk
    /// the transform chain. Unlike Unity, GetComponent on a placeholder prefab can add a missing
    /// concrete component instead of returning null.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        internal bool ActiveSelfField = true;
        private Transform _transform;
        internal string SceneName;

        /// <summary>A prefab asset (from Resources) is outside every scene and gets no lifecycle.</summary>
        internal bool IsAsset;

        /// <summary>A placeholder prefab whose content is missing adds a concrete component it is asked for.</summary>
        internal bool IsPlaceholder;

        /// <summary>
        /// For a placeholder prefab (from Resources) and its copies: the frame it was made in. It grows the game's own
        /// components only in that frame (where the code that loads or instantiates it asks for its controller), so that
        /// later searches over many objects for one type (which popup is open) find only the controllers they grew.
        /// </summary>
        internal int PrefabFrame = -1;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            IsAsset = asset;
            _transform = new Transform();
            AttachComponent(_transform);
            if (!asset)
            {
                SceneName = SceneManager.GetActiveScene().name;
                EngineLoop.Register(this);
            }
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public int layer { get; set; }

        /// <summary>
        /// Unity gives a new object the tag "Untagged", but here the tag starts as null, so
        /// CompareTag("Untagged") is false until the tag is set.
        /// </summary>
        public string tag { get; set; }

        public Scene scene
        {
            get { return new Scene(_transform.root.gameObject.SceneName); }
        }

        public bool activeSelf
        {
            get { return ActiveSelfField; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (IsAsset || IsDestroyed || !ActiveSelfField)
                {
                    return false;
                }
                Transform parent = _transform.parent;
                return ReferenceEquals(parent, null) || parent.gameObject.activeInHierarchy;
            }
        }

        /// <summary>Active by its own flags and its parents', for an asset as for a scene object.</summary>
        internal bool ActiveForSearch
        {
            get
            {
                Transform parent = _transform.parent;
                return ActiveSelfField && (ReferenceEquals(parent, null) || parent.gameObject.ActiveForSearch);
            }
        }

        public void SetActive(bool value)
        {
            if (ActiveSelfField == value)
            {
                return;
            }
            EngineLoop.ChangeHierarchy(this, () => ActiveSelfField = value);
        }

        public bool CompareTag(string value)
        {
            return tag == value;
        }

        internal void SetTransform(Transform t)
        {
            _transform = t;
        }

        internal void AttachComponent(Component component)
        {
            component.Owner = this;
            Components.Add(component);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return EngineLoop.AddComponent(this, componentType);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            Component found = FindComponent(type);
            if (found != null)
            {
                return found;
            }
            // A control that holds one UI control is not another: asked for a second kind (as code probing whether
            // the selected object is an input field does), it has none. A placeholder prefab's own content is
            // decided in the frame it is made; later probes of the game's components find nothing.
            if (IsPlaceholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters
                && !(typeof(UI.Selectable).IsAssignableFrom(type) && FindComponent(typeof(UI.Selectable)) != null)
                && (PrefabFrame < 0 || PrefabFrame == Time.frameCount || type.Assembly.GetName().Name != "Assembly-CSharp"))
            {
                // Unity would return null here, but a placeholder adds the type. A game type (its
                // assembly named Assembly-CSharp) is added only while PrefabFrame is -1 or equals
                // the current frame, while other concrete types are added in any frame. A
                // Selectable type is never added when one is already present.
                return AddComponent(type);
            }
            return null;
        }

        /// <summary>The component of that type the object holds, without growing a placeholder.</summary>
        internal Component FindComponent(Type type)
        {
            foreach (Component c in Components)
            {
                if (type.IsInstanceOfType(c) && !c.IsDestroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in Components)
            {
                if (c.GetType().Name == type && !c.IsDestroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            CollectComponents(typeof(T), found);
            return found.ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> found = new List<Component>();
            CollectComponents(type, found);
            return found.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            CollectComponents(typeof(T), results);
        }

        private void CollectComponents<T>(Type type, List<T> into)
        {
            foreach (Component c in Components)
            {
                if (type.IsInstanceOfType(c) && !c.IsDestroyed)
                {
                    into.Add((T)(object)c);
                }
            }
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type)
        {
            return GetComponentInChildren(type, false);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            if (includeInactive || ActiveForSearch)
            {
                Component own = GetComponent(type);
                if (own != null)
                {
                    return own;
                }
            }
            foreach (Transform child in _transform.Children)
            {
                Component found = child.gameObject.GetComponentInChildren(type, includeInactive);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            CollectInChildren(typeof(T), includeInactive, found);
            return found.ToArray();
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> found = new List<Component>();
            CollectInChildren(type, includeInactive, found);
            return found.ToArray();
        }

        private void CollectInChildren<T>(Type type, bool includeInactive, List<T> into)
        {
            if (!includeInactive && !ActiveForSearch)
            {
                return;
            }
            CollectComponents(type, into);
            foreach (Transform child in _transform.Children)
            {
                child.gameObject.CollectInChildren(type, includeInactive, into);
            }
        }

        /// <summary>
        /// Unity's overload without includeInactive skips components on inactive objects. This walk
        /// returns the first match up the parent chain whatever the active flags, and
        /// GetComponentsInParent below does the same.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = _transform; !ReferenceEquals(t, null); t = t.parent)
            {
                Component c = t.gameObject.FindComponent(typeof(T));
                if (c != null)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public T[] GetComponentsInParent<T>()
        {
            List<T> found = new List<T>();
            for (Transform t = _transform; !ReferenceEquals(t, null); t = t.parent)
            {
                t.gameObject.CollectComponents(typeof(T), found);
            }
            return found.ToArray();
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in Components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.IsDestroyed)
                {
                    continue;
                }
                for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    MethodInfo method = FindMessageMethod(t, methodName, value);
                    if (method != null)
                    {
                        received = true;
                        EngineLoop.Invoke(c, method, method.GetParameters().Length == 0 ? null : new[] { value });
                        break;
                    }
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        private static MethodInfo FindMessageMethod(Type t, string methodName, object value)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (MethodInfo m in t.GetMethods(flags))
            {
                if (m.Name != methodName)
                {
                    continue;
                }
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0 || (ps.Length == 1 && (value == null || ps[0].ParameterType.IsInstanceOfType(value))))
                {
                    return m;
                }
            }
            return null;
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in EngineLoop.LiveGameObjects())
            {
                if (go.activeInHierarchy && go.MatchesPath(name))
                {
                    return go;
                }
            }
            return null;
        }

        private bool MatchesPath(string path)
        {
            string[] parts = path.Trim('/').Split('/');
            Transform t = _transform;
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (ReferenceEquals(t, null) || t.gameObject.name != parts[i])
                {
                    return false;
                }
                t = t.parent;
            }
            return !path.StartsWith("/") || ReferenceEquals(t, null);
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }
}
