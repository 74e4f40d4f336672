// Stand-in for Unity's UnityEngine.EventSystems.EventSystem: the current event system, the selected object, UI raycasts.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

// Nothing is drawn, so a UI raycast hits the object the pointer is over (Input.PointAt) and those of its parents that
// carry a raycast-target Graphic, topmost first, unless a CanvasGroup or an ICanvasRaycastFilter blocks them.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> Systems = new List<EventSystem>();

        private GameObject _selected;
        private bool _selecting;
        private GameObject _firstSelected;

        public static EventSystem current
        {
            get
            {
                Systems.RemoveAll(s => s == null);
                return Systems.Count > 0 ? Systems[0] : null;
            }
            set
            {
                Systems.Remove(value);
                if (value != null)
                {
                    Systems.Insert(0, value);
                }
            }
        }

        public GameObject firstSelectedGameObject
        {
            get { return _firstSelected; }
            set { _firstSelected = value; }
        }

        public GameObject currentSelectedGameObject
        {
            get { return _selected; }
        }

        public bool alreadySelecting
        {
            get { return _selecting; }
        }

        public bool isFocused
        {
            // This is always true here, whereas Unity reports whether the application currently
            // has focus.
            get { return true; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!Systems.Contains(this))
            {
                Systems.Add(this);
            }
        }

        protected override void OnDisable()
        {
            Systems.Remove(this);
            base.OnDisable();
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        /// <summary>Deselects the old object (IDeselectHandler) and selects the new one (ISelectHandler).</summary>
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (_selecting)
            {
                Debug.LogError("Attempting to select " + selected + "while already selecting an object.");
                return;
            }
            _selecting = true;
            try
            {
                if (selected == _selected)
                {
                    return;
                }
                GameObject old = _selected;
                // The new object is stored before deselecting the old one, so during OnDeselect
                // currentSelectedGameObject already gives the new object, where Unity still gives
                // the old one.
                _selected = selected;
                if (old != null)
                {
                    // This climbs to the first parent with a handler, whereas Unity sends select
                    // and deselect only to the object itself.
                    EventDispatch.Execute<IDeselectHandler>(old, h => h.OnDeselect(pointer));
                }
                if (selected != null)
                {
                    EventDispatch.Execute<ISelectHandler>(selected, h => h.OnSelect(pointer));
                }
            }
            finally
            {
                _selecting = false;
            }
        }

        public bool IsPointerOverGameObject()
        {
            return IsPointerOverGameObject(-1);
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            // The pointerId is ignored: the stub raycasts afresh at the object under the pointer,
            // whereas Unity asks its input module whether that pointer's last raycast hit an
            // object.
            List<RaycastResult> hits = new List<RaycastResult>();
            RaycastAll(new PointerEventData(this), hits);
            return hits.Count > 0;
        }

        public void RaycastAll(PointerEventData eventDataCurrentPosition, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            GameObject target = Input.PointerTarget;
            if (target == null || !target.activeInHierarchy || !EventDispatch.ReceivesRaycasts(target))
            {
                return;
            }
            int depth = 0;
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                Graphic graphic = t.GetComponent<Graphic>();
                bool hit = t.gameObject == target || (graphic != null && graphic.raycastTarget && graphic.isActiveAndEnabled);
                if (!hit || !EventDispatch.PassesFilters(t.gameObject, eventDataCurrentPosition))
                {
                    continue;
                }
                RaycastResult result = new RaycastResult();
                result.gameObject = t.gameObject;
                result.depth = depth;
                result.index = raycastResults.Count;
                result.screenPosition = eventDataCurrentPosition.position;
                result.worldPosition = t.position;
                raycastResults.Add(result);
                depth--;
            }
        }

        public override string ToString()
        {
            return "<b>Selected:</b>" + (_selected == null ? "" : _selected.name);
        }
    }

    /// <summary>Sends UI events the way the event system does: to the handlers on the first object, from the target up
    /// through its parents, that has an enabled one. A handler's exception is logged.</summary>
    internal static class EventDispatch
    {
        internal static GameObject Execute<T>(GameObject target, Action<T> call) where T : class, IEventSystemHandler
        {
            for (Transform t = target == null ? null : target.transform; t != null; t = t.parent)
            {
                List<T> handlers = HandlersOn<T>(t.gameObject);
                if (handlers.Count == 0)
                {
                    continue;
                }
                foreach (T handler in handlers)
                {
                    try
                    {
                        call(handler);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
                return t.gameObject;
            }
            return null;
        }

        internal static GameObject FindHandler<T>(GameObject target) where T : class, IEventSystemHandler
        {
            for (Transform t = target == null ? null : target.transform; t != null; t = t.parent)
            {
                if (HandlersOn<T>(t.gameObject).Count > 0)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        private static List<T> HandlersOn<T>(GameObject go) where T : class, IEventSystemHandler
        {
            List<T> found = new List<T>();
            if (go == null || !go.activeInHierarchy)
            {
                return found;
            }
            foreach (Component c in go.GetComponents<Component>())
            {
                T handler = c as T;
                Behaviour b = c as Behaviour;
                if (handler != null && (b == null || b.isActiveAndEnabled))
                {
                    found.Add(handler);
                }
            }
            return found;
        }

        /// <summary>False when a CanvasGroup above the object has blocksRaycasts off.</summary>
        internal static bool ReceivesRaycasts(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (!group.isActiveAndEnabled)
                    {
                        continue;
                    }
                    if (!group.blocksRaycasts)
                    {
                        return false;
                    }
                    if (group.ignoreParentGroups)
                    {
                        return true;
                    }
                }
            }
            return true;
        }

        internal static bool PassesFilters(GameObject go, PointerEventData data)
        {
            // Filters get Camera.main here, whereas Unity passes the raycaster's event camera,
            // which is null for a screen-space overlay canvas.
            Camera camera = Camera.main;
            foreach (ICanvasRaycastFilter filter in go.GetComponents<ICanvasRaycastFilter>())
            {
                Behaviour b = filter as Behaviour;
                if ((b == null || b.isActiveAndEnabled) && !filter.IsRaycastLocationValid(data.position, camera))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
