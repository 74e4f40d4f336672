// Stand-in for Unity's UnityEngine.Transform and RectTransform: hierarchy and position, rotation, scale as plain values.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> Children = new List<Transform>();
        internal Transform ParentField;

        public Vector3 localPosition { get; set; }

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get { return ParentField; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { return ReferenceEquals(ParentField, null) ? this : ParentField.root; }
        }

        public int childCount
        {
            get { return Children.Count; }
        }

        public Vector3 lossyScale
        {
            get { return ReferenceEquals(ParentField, null) ? localScale : Vector3.Scale(ParentField.lossyScale, localScale); }
        }

        public Quaternion rotation
        {
            get { return ReferenceEquals(ParentField, null) ? localRotation : ParentField.rotation * localRotation; }
            set { localRotation = ReferenceEquals(ParentField, null) ? value : Quaternion.Inverse(ParentField.rotation) * value; }
        }

        public Vector3 position
        {
            get { return ReferenceEquals(ParentField, null) ? localPosition : ParentField.TransformPoint(localPosition); }
            set { localPosition = ReferenceEquals(ParentField, null) ? value : ParentField.InverseTransformPoint(value); }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            return position + rotation * Vector3.Scale(lossyScale, point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            Vector3 s = lossyScale;
            return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
        }

        private static float Div(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (ReferenceEquals(newParent, ParentField))
            {
                return;
            }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            EngineLoop.ChangeHierarchy(gameObject, () =>
            {
                if (!ReferenceEquals(ParentField, null))
                {
                    ParentField.Children.Remove(this);
                }
                ParentField = newParent;
                if (!ReferenceEquals(newParent, null))
                {
                    newParent.Children.Add(this);
                    gameObject.SceneName = null;
                }
                else if (gameObject.SceneName == null)
                {
                    // A root object unparented here joins the active scene; in Unity a transform
                    // made a root stays in the scene it was already in, so the two differ when
                    // that scene is not the active one.
                    gameObject.SceneName = SceneManagement.SceneManager.GetActiveScene().name;
                }
            });
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = ReferenceEquals(newParent, null) ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(Div(worldScale.x, parentScale.x), Div(worldScale.y, parentScale.y), Div(worldScale.z, parentScale.z));
            }
        }

        internal void DetachFromParent()
        {
            if (!ReferenceEquals(ParentField, null))
            {
                ParentField.Children.Remove(this);
                ParentField = null;
            }
        }

        public Transform GetChild(int index)
        {
            // An index out of range throws the list's ArgumentOutOfRangeException here, where
            // Unity throws its own "Transform child out of bounds" exception.
            return Children[index];
        }

        public void SetSiblingIndex(int index)
        {
            // On a root transform this stub does nothing, while Unity reorders the root objects
            // within their scene.
            if (ReferenceEquals(ParentField, null))
            {
                return;
            }
            List<Transform> siblings = ParentField.Children;
            siblings.Remove(this);
            siblings.Insert(Math.Max(0, Math.Min(index, siblings.Count)), this);
        }

        public Transform Find(string name)
        {
            Transform current = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.Children)
                {
                    if (child.gameObject.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        [Obsolete("FindChild has been deprecated. Use Find instead")]
        public Transform FindChild(string name)
        {
            return Find(name);
        }

        public bool IsChildOf(Transform other)
        {
            for (Transform t = this; !ReferenceEquals(t, null); t = t.ParentField)
            {
                if (ReferenceEquals(t, other))
                {
                    return true;
                }
            }
            return false;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        public void Rotate(Vector3 eulers)
        {
            Rotate(eulers.x, eulers.y, eulers.z);
        }

        public void LookAt(Transform target)
        {
            LookAt(target.position);
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - position;
            if (direction.sqrMagnitude > 0f)
            {
                rotation = Quaternion.LookRotation(direction);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return Children.ToArray().GetEnumerator();
        }
    }

    public sealed class RectTransform : Transform
    {
        public enum Edge
        {
            Left,
            Right,
            Top,
            Bottom
        }

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { return localPosition; }
            set { localPosition = value; }
        }

        /// <summary>The rectangle in local space: sizeDelta plus the anchored stretch of the parent's rect.</summary>
        public Rect rect
        {
            get
            {
                Vector2 size = sizeDelta;
                RectTransform parentRect = parent as RectTransform;
                if (parentRect != null)
                {
                    Rect p = parentRect.rect;
                    size = new Vector2(size.x + (anchorMax.x - anchorMin.x) * p.width, size.y + (anchorMax.y - anchorMin.y) * p.height);
                }
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
            set
            {
                Vector2 offsetChange = value - offsetMin;
                sizeDelta -= offsetChange;
                anchoredPosition += Vector2.Scale(offsetChange, Vector2.one - pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
            set
            {
                Vector2 offsetChange = value - offsetMax;
                sizeDelta += offsetChange;
                anchoredPosition += Vector2.Scale(offsetChange, pivot);
            }
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            bool horizontal = edge == Edge.Left || edge == Edge.Right;
            bool fromEnd = edge == Edge.Right || edge == Edge.Top;
            float anchor = fromEnd ? 1f : 0f;
            Vector2 min = anchorMin;
            Vector2 max = anchorMax;
            Vector2 s = sizeDelta;
            Vector2 pos = anchoredPosition;
            if (horizontal)
            {
                min.x = anchor;
                max.x = anchor;
                s.x = size;
                pos.x = fromEnd ? -inset - size * (1f - pivot.x) : inset + size * pivot.x;
            }
            else
            {
                min.y = anchor;
                max.y = anchor;
                s.y = size;
                pos.y = fromEnd ? -inset - size * (1f - pivot.y) : inset + size * pivot.y;
            }
            anchorMin = min;
            anchorMax = max;
            sizeDelta = s;
            anchoredPosition = pos;
        }

    }
}
