/*
 * Turns left-mouse down, hold and up events from a StackableUiInputListener into gesture events,
 * and dispatches them to listeners registered per ScTouchType. A single shared instance is built
 * in the static constructor on an always-on-top stackable element. A press first raises
 * OnStartTap. Hold events may then resolve it as a swipe or a long touch, and release resolves any
 * press still pending as a tap end or a single touch. The _clickDuration stopwatch marks a pending
 * press; clearing it ensures each press reports at most one of these outcomes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Assets.Scripts.Engine.InputHandlers;
using Assets.Scripts.Log;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Core.Stacking;
using UnityEngine;

namespace Assets.Scripts.Game.Touches
{
    public class TouchController : IDisposable
    {
        private const float _timeOfLongHover = 1f;
        private const float _timeOfLongTouch = 0.5f;

        /// <summary>
        /// Радиус, куда можно смещстиься относительно первого тыка без его сброса и регистрации нового
        /// </summary>
        public const int RadiusOfTouch = 15;
        private const float _timeOfSwipe = 0.4f;//in second
        private const float _swipeDistance = 100f;

        /// <summary>
        /// Listeners are kept per touch type, in registration order.
        /// </summary>
        private readonly Dictionary<ScTouchType, List<Action<TouchItem>>> _listeners = new Dictionary<ScTouchType, List<Action<TouchItem>>>();
        private StackableUiInputListener _inputListener;
        private Stopwatch _clickDuration;
        private Vector2 _startTouchPos;

        private static TouchController _instance;

        public TouchController(StackableUiInputListener inputListener)
        {
            _inputListener = inputListener;
            _inputListener.AddMouseListener(MouseButtonTypes.Left, ActionTypes.Down, OnMouseDown);
            _inputListener.AddMouseListener(MouseButtonTypes.Left, ActionTypes.Hold, OnMouseMove);
            _inputListener.AddMouseListener(MouseButtonTypes.Left, ActionTypes.Up, OnMouseUp);
        }

        public float TimeOfLongTouch { get { return _timeOfLongTouch;} }

        /// <summary>
        /// Runs once per app domain and creates the shared Instance with a stackable element marked
        /// as always on top.
        /// </summary>
        static TouchController()
        {
            var item = new StackableUiElement();
            item.IsOnTop = true;
            _instance = new TouchController(new StackableUiInputListener(item));
        }

        public static TouchController Instance { get { return _instance; } }

        /// <summary>
        /// Dispatches over a copy of the listener list, so listeners can add or remove themselves
        /// during the call without breaking the enumeration.
        /// </summary>
        private void Notify(ScTouchType type, TouchItem item)
        {
            var copy = new Dictionary<ScTouchType, List<Action<TouchItem>>>(_listeners);
            if(_listeners.ContainsKey(type))
                foreach (var listener in new List<Action<TouchItem>>(copy[type]))
                    listener(item);
        }

        private void OnMouseMove(Vector2 mousePos)
        {
            // Null means no press is pending, or its gesture has already been reported.
            if (_clickDuration == null) return;
            var distance = Vector2.Distance(_startTouchPos, mousePos);
            // A swipe needs at least 100 px within 400 ms. Moving 120 px in 300 ms with dx 100 and
            // dy 60 counts as horizontal; when |dx| equals |dy|, the swipe counts as vertical.
            if (distance >= _swipeDistance && _clickDuration.ElapsedMilliseconds <= _timeOfSwipe * 1000)
            {
                //регистрация свайпа
                var touchType = Mathf.Abs(mousePos.x - _startTouchPos.x) > Mathf.Abs(mousePos.y - _startTouchPos.y)
                    ? ScTouchType.OnSwipeHorizontal
                    : ScTouchType.OnSwipeVertical;
                Notify(touchType, new SwipeTouchItem(touchType, _startTouchPos, mousePos));
                _clickDuration.Stop();
                _clickDuration = null;
                return;
            }
            // A long touch fires during the hold, without waiting for release, once 500 ms pass
            // with the pointer still within 15 px.
            if (distance <= RadiusOfTouch && _clickDuration.ElapsedMilliseconds >= _timeOfLongTouch * 1000)
            {
                //регистрация длинного зажатия
                Notify(ScTouchType.LongTouch, new LongTouchItem(_startTouchPos));
                _clickDuration.Stop();
                _clickDuration = null;
                return;
            }
        }

        private void OnMouseDown(Vector2 mousePos)
        {
            // A new press while another is pending discards the old one without reporting any
            // gesture for it.
            if (_clickDuration != null)
            {
                _clickDuration.Stop();
                _clickDuration = null;
            }

            _clickDuration = Stopwatch.StartNew();
            _startTouchPos = mousePos;
            Notify(ScTouchType.OnStartTap, new StartTapTouchItem(_startTouchPos));
        }

        private void OnMouseUp(Vector2 mousePos)
        {
            OnMouseMove(mousePos); //такое себе решение, но как быть, если onmousemove вызови не был, к примеру тык в одну точку

            if (_clickDuration == null) return;

            var distance = Vector2.Distance(_startTouchPos, mousePos);
            // Reports the start position, not the release position.
            if (distance > RadiusOfTouch)
            {
                Notify(ScTouchType.OnTapEnd, new TapEndTouchItem(_startTouchPos));
                _clickDuration.Stop();
                _clickDuration = null;
                return;
            }
            // Under 500 ms this is a single touch. A press held 500 ms or longer within the radius
            // was already resolved as a long touch by the OnMouseMove call above.
            if (_clickDuration.ElapsedMilliseconds < _timeOfLongTouch * 1000)
            {
                Notify(ScTouchType.SingleTouch, new SingleTouchItem(_startTouchPos));
                _clickDuration.Stop();
                _clickDuration = null;
                return;
            }
        }

        /// <summary>
        /// Duplicates are not filtered, so the same delegate added twice is called twice.
        /// </summary>
        public void AddListener(ScTouchType touch, Action<TouchItem> listener)
        {
            if (!_listeners.ContainsKey(touch))
            {
                _listeners[touch] = new List<Action<TouchItem>>();
            }

            _listeners[touch].Add(listener);
        }

        /// <summary>
        /// Logs an error only when the type has no list at all. Removing a delegate that is not in
        /// an existing list does nothing.
        /// </summary>
        public void RemoveListener(ScTouchType touch, Action<TouchItem> listener)
        {
            if (!_listeners.ContainsKey(touch))
            {
                ScLogger.E("Try to remove nonexistent touch-listener! Type: " + touch.ToString() + "; Listener: " + listener.ToString());
                return;
            }
            
            _listeners[touch].Remove(listener);
        }

        /// <summary>
        /// Unregisters the three mouse handlers. Registered touch listeners are left in place.
        /// </summary>
        public void Dispose()
        {
            _inputListener.RemoveMouseListener(MouseButtonTypes.Left, ActionTypes.Down, OnMouseDown);
            _inputListener.RemoveMouseListener(MouseButtonTypes.Left, ActionTypes.Hold, OnMouseMove);
            _inputListener.RemoveMouseListener(MouseButtonTypes.Left, ActionTypes.Up, OnMouseUp);
        }
    }
}
