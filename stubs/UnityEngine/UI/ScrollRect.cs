// Stand-in for Unity's UnityEngine.UI.ScrollRect: content, scroll flags and a stored normalized position (0..1).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

// Setting the position raises onValueChanged; a drag moves it by the drag over the scrollable extent.
namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler,
        IScrollHandler
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        private RectTransform _content;
        private Vector2 _normalizedPosition = new Vector2(0f, 1f);
        private ScrollRectEvent _onValueChanged = new ScrollRectEvent();
        private bool _dragging;

        protected ScrollRect()
        {
        }

        /// <summary>The scrolled content. A scroll view always has one in its scene; one made here without it gets a blank
        /// child named Content, the way the scene wiring fills a script's fields.</summary>
        public RectTransform content
        {
            get
            {
                if (ReferenceEquals(_content, null) && gameObject != null)
                {
                    GameObject child = new GameObject("Content");
                    child.transform.SetParent(transform, false);
                    _content = child.AddComponent<RectTransform>();
                }
                return _content;
            }
            set { _content = value; }
        }

        public RectTransform viewport { get; set; }

        public bool horizontal { get; set; } = true;

        public bool vertical { get; set; } = true;

        public bool inertia { get; set; } = true;

        public float scrollSensitivity { get; set; } = 1f;

        public Vector2 velocity { get; set; }

        public Scrollbar horizontalScrollbar { get; set; }

        public Scrollbar verticalScrollbar { get; set; }

        public ScrollRectEvent onValueChanged
        {
            get { return _onValueChanged; }
            set { _onValueChanged = value; }
        }

        public Vector2 normalizedPosition
        {
            get { return _normalizedPosition; }
            set { SetNormalizedPosition(value); }
        }

        public float horizontalNormalizedPosition
        {
            get { return _normalizedPosition.x; }
            set { SetNormalizedPosition(new Vector2(value, _normalizedPosition.y)); }
        }

        public float verticalNormalizedPosition
        {
            get { return _normalizedPosition.y; }
            set { SetNormalizedPosition(new Vector2(_normalizedPosition.x, value)); }
        }

        private void SetNormalizedPosition(Vector2 position)
        {
            // Unity lets the position go past 0..1 while elastic content overshoots; this stub
            // clamps every position it stores.
            Vector2 next = new Vector2(Mathf.Clamp01(position.x), Mathf.Clamp01(position.y));
            if (next == _normalizedPosition)
            {
                return;
            }
            _normalizedPosition = next;
            if (horizontalScrollbar != null)
            {
                horizontalScrollbar.value = next.x;
            }
            if (verticalScrollbar != null)
            {
                verticalScrollbar.value = next.y;
            }
            // Unity raises onValueChanged from LateUpdate, once a frame after the content moved;
            // this stub raises it at once for each change.
            _onValueChanged.Invoke(next);
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            velocity = Vector2.zero;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive())
            {
                _dragging = true;
            }
        }

        /// <summary>Moves the position by the drag over the part of the content that is out of view.</summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!_dragging || !IsActive())
            {
                return;
            }
            // Unity also builds velocity from drags for inertia; this stub leaves velocity
            // unchanged while dragging.
            ScrollBy(-eventData.delta);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            _dragging = false;
        }

        public virtual void OnScroll(PointerEventData eventData)
        {
            if (IsActive())
            {
                // When only the vertical axis scrolls, Unity moves it by whichever wheel axis is
                // larger; this stub keeps the axes apart, so horizontal wheel input on a
                // vertical-only view does nothing.
                ScrollBy(new Vector2(-eventData.scrollDelta.x, eventData.scrollDelta.y) * scrollSensitivity);
            }
        }

        private void ScrollBy(Vector2 delta)
        {
            RectTransform view = viewport != null ? viewport : transform as RectTransform;
            Vector2 viewSize = view == null ? Vector2.zero : view.rect.size;
            Vector2 contentSize = content.rect.size;
            Vector2 extent = contentSize - viewSize;
            Vector2 position = _normalizedPosition;
            if (horizontal && extent.x > 0f)
            {
                position.x += delta.x / extent.x;
            }
            if (vertical && extent.y > 0f)
            {
                position.y -= delta.y / extent.y;
            }
            SetNormalizedPosition(position);
        }

        protected override void OnDisable()
        {
            _dragging = false;
            velocity = Vector2.zero;
            base.OnDisable();
        }
    }
}
