using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.InputHandlers;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.UI.Core.Carousel
{
    /// <summary>
    /// Horizontal carousel: the selected item sits in the middle and the others line up beside it,
    /// fading with their distance. A horizontal swipe over the carousel selects the next or the
    /// previous item, and a tapped item is selected; the move to the new item is animated.
    /// </summary>
    public class CarouselControl : MonoBehaviour
    {
        [SerializeField]
        private RectTransform _content;

        [SerializeField]
        private float _itemSpacing = 150f;

        [SerializeField]
        private float _animationTime = 0.25f;

        [SerializeField]
        private float _unselectedAlpha = 0.5f;

        [SerializeField]
        private float _swipeDistance = 50f;

        private List<ICarouselItem> _items = new List<ICarouselItem>();
        private int _selectedIndex = -1;
        private IUserActionsBinder _userActionsBinder;

        // The index shown in the middle; between two whole numbers while the move is animated.
        private float _scrollPosition;
        private float _animationStart;
        private float _animationTarget;
        private float _animationElapsed;

        private Vector2 _pressPosition;
        private bool _pressedOverCarousel;

        /// <summary>
        /// Raised with the new selected item and its index.
        /// </summary>
        public event Action<ICarouselItem, int> SelectedIndexChanged;

        public List<ICarouselItem> Items
        {
            get { return _items; }
        }

        public int SelectedIndex
        {
            get { return _selectedIndex; }
        }

        public ICarouselItem SelectedItem
        {
            get { return _selectedIndex >= 0 && _selectedIndex < _items.Count ? _items[_selectedIndex] : null; }
        }

        public bool AnimationInProgress { get; private set; }

        private Transform ItemsParent
        {
            get { return _content != null ? (Transform)_content : transform; }
        }

        public void Init(IUserActionsBinder userActionsBinder)
        {
            RemoveMouseListeners();

            _userActionsBinder = userActionsBinder;
            _userActionsBinder.AddMouseListener(MouseButtonTypes.Left, ActionTypes.Down, OnMouseDown);
            _userActionsBinder.AddMouseListener(MouseButtonTypes.Left, ActionTypes.Up, OnMouseUp);
        }

        /// <summary>
        /// Puts the given items in the carousel and selects the item at selectedIndex at once. The
        /// items held before are handed back; they stay where they are and are not deselected.
        /// </summary>
        public List<ICarouselItem> ChangeContent(IEnumerable<ICarouselItem> items, int selectedIndex)
        {
            var oldItems = _items;
            foreach (var item in oldItems)
            {
                item.Pressed -= OnItemPressed;
            }

            _items = items.ToList();
            foreach (var item in _items)
            {
                item.Pressed += OnItemPressed;
                item.RectTransform.SetParent(ItemsParent, false);
            }

            _selectedIndex = -1;
            AnimationInProgress = false;

            if (_items.Count > 0)
            {
                ChangeSelectedIndex(selectedIndex, false);
            }

            return oldItems;
        }

        public void ChangeSelectedItem(ICarouselItem item, bool animate)
        {
            var index = _items.IndexOf(item);
            if (index >= 0)
            {
                ChangeSelectedIndex(index, animate);
            }
        }

        /// <summary>
        /// The index is clamped to the items; selecting the selected item again does nothing.
        /// </summary>
        public void ChangeSelectedIndex(int index, bool animate)
        {
            if (_items.Count == 0)
            {
                return;
            }

            index = Mathf.Clamp(index, 0, _items.Count - 1);
            if (index == _selectedIndex)
            {
                return;
            }

            var previous = SelectedItem;
            _selectedIndex = index;

            if (animate && _animationTime > 0f)
            {
                _animationStart = _scrollPosition;
                _animationTarget = index;
                _animationElapsed = 0f;
                AnimationInProgress = true;
            }
            else
            {
                AnimationInProgress = false;
                _scrollPosition = index;
                UpdateLayout();
            }

            if (previous != null)
            {
                previous.SetSelected(false);
            }
            SelectedItem.SetSelected(true);

            var handler = SelectedIndexChanged;
            if (handler != null)
            {
                handler(SelectedItem, _selectedIndex);
            }
        }

        private void Update()
        {
            if (!AnimationInProgress)
            {
                return;
            }

            _animationElapsed += Time.deltaTime;
            var t = Mathf.Clamp01(_animationElapsed / _animationTime);
            // Eases out, so the items slow down as they arrive.
            var eased = Mathf.Sin(t * Mathf.PI * 0.5f);
            _scrollPosition = Mathf.Lerp(_animationStart, _animationTarget, eased);
            UpdateLayout();

            if (t >= 1f)
            {
                AnimationInProgress = false;
            }
        }

        private void UpdateLayout()
        {
            for (var i = 0; i < _items.Count; i++)
            {
                var offset = i - _scrollPosition;
                _items[i].RectTransform.anchoredPosition = new Vector2(offset * _itemSpacing, 0f);
                _items[i].SetVisibility(Mathf.Lerp(1f, _unselectedAlpha, Mathf.Clamp01(Mathf.Abs(offset))));
            }
        }

        private void OnItemPressed(ICarouselItem item)
        {
            ChangeSelectedItem(item, true);
        }

        private void OnMouseDown(Vector2 mousePosition)
        {
            _pressPosition = mousePosition;
            _pressedOverCarousel = IsPointerOver(mousePosition);
        }

        /// <summary>
        /// A swipe to the left brings the next item to the middle, a swipe to the right the
        /// previous one.
        /// </summary>
        private void OnMouseUp(Vector2 mousePosition)
        {
            if (!_pressedOverCarousel)
            {
                return;
            }

            _pressedOverCarousel = false;
            var dx = mousePosition.x - _pressPosition.x;
            if (Mathf.Abs(dx) < _swipeDistance)
            {
                return;
            }

            ChangeSelectedIndex(_selectedIndex + (dx < 0 ? 1 : -1), true);
        }

        private bool IsPointerOver(Vector2 mousePosition)
        {
            if (EventSystem.current == null || !gameObject.activeInHierarchy)
            {
                return false;
            }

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
            _userActionsBinder = null;
        }

        private void OnDestroy()
        {
            RemoveMouseListeners();
        }
    }
}
