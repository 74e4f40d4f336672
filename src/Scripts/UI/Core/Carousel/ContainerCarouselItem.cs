/*
 * Wraps a given RectTransform as a carousel item and turns left-button taps on it into Pressed
 * events. Init reparents the child and subscribes down and up handlers on the binder; the down
 * handler records the position that the up handler compares with. Selection goes to the callback
 * from Init, and visibility goes to this object's CanvasGroup if it has one. The handlers are
 * removed on a new Init and on destroy.
 */
using System;
using System.Linq;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.InputHandlers;
using Assets.Scripts.Game.Touches;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.UI.Core.Carousel
{
    /// <summary>
    /// Carousel item that wraps an existing control (Child): the control is moved under the item,
    /// and the given callback learns when the item is selected or deselected. A tap on the item
    /// reports it as pressed.
    /// </summary>
    public class ContainerCarouselItem : MonoBehaviour, ICarouselItem
    {
        private IUserActionsBinder _userActionsBinder;
        private Action<bool> _selectionChanged;
        private Vector2 _pressPosition;

        public event Action<ICarouselItem> Pressed;

        public RectTransform Child { get; private set; }

        public RectTransform RectTransform
        {
            get { return GetComponent<RectTransform>(); }
        }

        public void Init(IUserActionsBinder userActionsBinder, RectTransform child, Action<bool> selectionChanged)
        {
            // Init may run again on a reused item; removing the previous binder's handlers first
            // leaves one down and up pair.
            RemoveMouseListeners();

            _userActionsBinder = userActionsBinder;
            _selectionChanged = selectionChanged;
            Child = child;

            // Local values are kept, and zeroing anchoredPosition puts the child at its anchors.
            Child.SetParent(transform, false);
            Child.anchoredPosition = Vector2.zero;

            _userActionsBinder.AddMouseListener(MouseButtonTypes.Left, ActionTypes.Down, OnMouseDown);
            _userActionsBinder.AddMouseListener(MouseButtonTypes.Left, ActionTypes.Up, OnMouseUp);
        }

        public void SetSelected(bool selected)
        {
            if (_selectionChanged != null)
            {
                _selectionChanged(selected);
            }
        }

        public void SetVisibility(float visibility)
        {
            var canvasGroup = GetComponent<CanvasGroup>();
            if (canvasGroup != null)
            {
                canvasGroup.alpha = visibility;
            }
        }

        private void OnMouseDown(Vector2 mousePosition)
        {
            _pressPosition = mousePosition;
        }

        /// <summary>
        /// A release close to the press and over this item is a tap.
        /// </summary>
        private void OnMouseUp(Vector2 mousePosition)
        {
            // Example: a press at (100, 100) and a release at (103, 104) are 5 apart, so Pressed
            // fires only if 5 does not exceed RadiusOfTouch and the release hits this item.
            if (Vector2.Distance(_pressPosition, mousePosition) > TouchController.RadiusOfTouch || !IsPointerOver(mousePosition))
            {
                return;
            }

            var handler = Pressed;
            if (handler != null)
            {
                handler(this);
            }
        }

        private bool IsPointerOver(Vector2 mousePosition)
        {
            if (EventSystem.current == null || !gameObject.activeInHierarchy)
            {
                return false;
            }

            // IsChildOf is true for the transform itself as well, so a hit on the item or on any
            // descendant counts.
            return RaycastUtils.GetRaycastedCanvasObjects(mousePosition).Any(go => go.transform.IsChildOf(transform));
        }

        private void RemoveMouseListeners()
        {
            if (_userActionsBinder == null)
            {
                return;
            }

            _userActionsBinder.RemoveMouseListener(MouseButtonTypes.Left, ActionTypes.Down, OnMouseDown);
            _userActionsBinder.RemoveMouseListener(MouseButtonTypes.Left, ActionTypes.Up, OnMouseUp);
            // A null binder makes later calls return early, so OnDestroy after a removal does
            // nothing more.
            _userActionsBinder = null;
        }

        private void OnDestroy()
        {
            RemoveMouseListeners();
        }
    }
}
