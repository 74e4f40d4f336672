// Stand-in for the cloning inside Unity's Object.Instantiate: copies a GameObject tree with its components' serialized
// state, pointing references inside the tree at their copies, then wakes the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Clones in two passes. First, CloneNode walks the tree depth first and makes each GameObject,
    /// its transform, and an empty component of each type, recording every original-to-copy pair in
    /// one map. Then CopyFields fills each component that is not a transform, and any reference
    /// found in the map is replaced by its copy. The clone is kept inactive while its fields are
    /// set, and EngineLoop.ChangeHierarchy then gives it the source's active state.
    /// </summary>
    internal static class Cloner
    {
        private const BindingFlags InstanceMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Transform TransformOf(Object o)
        {
            GameObject go = o as GameObject;
            if (go != null)
            {
                return go.transform;
            }
            Component c = o as Component;
            return c == null ? null : c.transform;
        }

        internal static Object Clone(Object original, Transform parent)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject go = original as GameObject;
            Component component = original as Component;
            if (go == null && component == null)
            {
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject source = go ?? component.gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject clone = CloneNode(source, map);
            clone.name = source.name + "(Clone)";
            clone.ActiveSelfField = false;
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
            {
                Component from = pair.Key as Component;
                if (from != null && !(from is Transform))
                {
                    CopyFields(from, (Component)pair.Value, map);
                }
            }
            if (parent != null)
            {
                clone.transform.SetParent(parent, false);
            }
            EngineLoop.ChangeHierarchy(clone, () => clone.ActiveSelfField = source.activeSelf);
            return go != null ? (Object)clone : (Object)map[component];
        }

        private static GameObject CloneNode(GameObject source, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name, false);
            copy.ActiveSelfField = source.activeSelf;
            copy.layer = source.layer;
            copy.tag = source.tag;
            copy.IsPlaceholder = source.IsPlaceholder;
            copy.PrefabFrame = source.PrefabFrame < 0 ? -1 : Time.frameCount;
            Transform from = source.transform;
            Transform to = from is RectTransform ? EngineLoop.ReplaceWithRectTransform(copy) : copy.transform;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            RectTransform fromRect = from as RectTransform;
            if (fromRect != null)
            {
                RectTransform toRect = (RectTransform)to;
                toRect.anchorMin = fromRect.anchorMin;
                toRect.anchorMax = fromRect.anchorMax;
                toRect.pivot = fromRect.pivot;
                toRect.sizeDelta = fromRect.sizeDelta;
            }
            map[source] = copy;
            map[from] = to;
            foreach (Component c in source.Components)
            {
                if (c is Transform || c.IsDestroyed)
                {
                    continue;
                }
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.AttachComponent(cc);
                map[c] = cc;
            }
            foreach (Transform child in from.Children)
            {
                GameObject childCopy = CloneNode(child.gameObject, map);
                childCopy.transform.ParentField = to;
                to.Children.Add(childCopy.transform);
                childCopy.SceneName = null;
            }
            return copy;
        }

        private static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            Behaviour fromBehaviour = from as Behaviour;
            if (fromBehaviour != null)
            {
                ((Behaviour)to).EnabledField = fromBehaviour.EnabledField;
            }
            for (Type t = from.GetType(); t != typeof(Behaviour) && t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Cloner).Assembly || t.Assembly.GetName().Name == "Plugins";
                foreach (FieldInfo f in t.GetFields(InstanceMembers))
                {
                    if (f.IsStatic || f.IsLiteral || (!engine && !EngineLoop.IsSerialized(f)))
                    {
                        continue;
                    }
                    f.SetValue(to, CopyValue(f.GetValue(from), map, engine, 0));
                }
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map, bool engine, int depth)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
            {
                return value;
            }
            object mapped;
            if (map.TryGetValue(value, out mapped))
            {
                return mapped;
            }
            // Objects nested deeper than three levels are shared with the original rather than
            // copied; Unity copies nested serializable classes down to its depth limit of ten.
            if (value is Object || value is Delegate || value.GetType().IsValueType || depth > 3)
            {
                return value;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, engine, depth + 1), i);
                }
                return copy;
            }
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    copy.Add(CopyValue(item, map, engine, depth + 1));
                }
                return copy;
            }
            if (value is Events.UnityEventBase && type.GetConstructor(Type.EmptyTypes) != null)
            {
                // Runtime listeners are not copied, as in Unity; the persistent ones are, pointed at the copies.
                Events.UnityEventBase copy = (Events.UnityEventBase)Activator.CreateInstance(type);
                copy.CopyPersistentListeners((Events.UnityEventBase)value, target =>
                {
                    object copied;
                    return map.TryGetValue(target, out copied) ? copied : target;
                });
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(Type.EmptyTypes) != null)
            {
                bool engineType = type.Assembly == typeof(Cloner).Assembly;
                object copy = Activator.CreateInstance(type);
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(InstanceMembers))
                    {
                        if (!f.IsStatic && !f.IsLiteral && (engineType || EngineLoop.IsSerialized(f)))
                        {
                            f.SetValue(copy, CopyValue(f.GetValue(value), map, false, depth + 1));
                        }
                    }
                }
                return copy;
            }
            return value;
        }
    }
}
