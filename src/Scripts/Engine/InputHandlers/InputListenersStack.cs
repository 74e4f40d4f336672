/*
 * Routes input from one InputActions instance to listeners registered against stackable UI
 * elements. Only listeners whose element reports IsOnTop are active. The active list is rebuilt
 * whenever a registration changes or an element raises IsOnTopStateChanged. Key, wheel and mouse
 * Over events go to the active listeners. Mouse Up and Hold go to the set captured at the last
 * Down, so a press that starts on one element finishes there even if the top element changes.
 * Dispose detaches from the elements and from InputActions.
 */
using Assets.Scripts.UI.Core.Stacking;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Engine.InputHandlers
{
    using System.Linq;

    using UnityEngine;

    public class InputListenersStack : SimpleSingleton<InputListenersStack>, IDisposable, IInputListenersStack
    {
        #region Variables

        private InputActions _inputActions;

        /// <summary>
        /// Every registration, in insertion order. The same listener can appear more than once.
        /// </summary>
        private readonly List<InputListenersPair> _listeners = new List<InputListenersPair>();
	
	    /// <summary>
	    /// Recomputed from _listeners. The handlers iterate a copy, so listeners can register or
	    /// remove during dispatch.
	    /// </summary>
	    private readonly List<IInputListener> _activeListeners = new List<IInputListener>();
	
	    /// <summary>
	    /// Snapshot of the active listeners, taken on each mouse Down and shared by both buttons.
	    /// It is empty until the first Down, so an Up or Hold before any press reaches no one.
	    /// </summary>
	    private List<IInputListener> _listenersForMouseDownEvent = new List<IInputListener>();

	    #endregion

        #region Constructors

        public InputListenersStack()
        {
            // Only these ten keys produce key events for listeners.
            _inputActions = new InputActions(new[] 
                                                    { KeyCode.Escape, KeyCode.Return, KeyCode.KeypadEnter, KeyCode.Space, KeyCode.LeftArrow,
                                                      KeyCode.RightArrow, KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.Tab, KeyCode.Backspace });
            _inputActions.KeyEvent += HandleKeyAction;
            _inputActions.MouseEvent += HandleMouseAction;
            _inputActions.ScrollWheelEvent += HandleWheelAction;
        }

        #endregion

        /// <summary>
        /// The bool from IsOnTopStateChanged is ignored. Every change triggers a full rebuild from
        /// all registrations.
        /// </summary>
        private void RecalcActiveListeners(bool unusedParam)
        {
            _activeListeners.Clear();

            _activeListeners.AddRange(_listeners.Where(pair => pair.RelatedUiElement.IsOnTop).Select(pair => pair.Listener));         
        }

        #region IInputListenersStack

        public void AddInputListener(IInputListener listener, IStackableUiElement relatedStackableElement)
	    {
	        _listeners.Add(new InputListenersPair { Listener = listener, RelatedUiElement = relatedStackableElement });

            // Subscribes once per registration, so an element registered twice triggers two
            // rebuilds per change.
            relatedStackableElement.IsOnTopStateChanged += RecalcActiveListeners;

	        RecalcActiveListeners(false);
	    }

	    public void RemoveInputListener(IInputListener listener)
	    {
	        // Removes every pair holding this listener and unsubscribes each one's element. The
	        // index-- keeps the loop from skipping the entry that shifts into the removed slot.
	        for (int index = 0; index < _listeners.Count; index++)
	        {
	            if (_listeners[index].Listener == listener)
	            {
	                _listeners[index].RelatedUiElement.IsOnTopStateChanged -= RecalcActiveListeners;

	                _listeners.RemoveAt(index);
	                index--;
	            }
	        }

            RecalcActiveListeners(false);
        }

        public void HandleKeyAction(ActionTypes actionType, KeyCode keyCode)
        {
            var listeners = new List<IInputListener>(_activeListeners);
            foreach (var listener in listeners)
            {
                listener.HandleKeyAction(actionType, keyCode);
            }
        }

        public void HandleMouseAction(ActionTypes actionType, MouseButtonTypes buttonTypes, Vector2 mousePosition)
        {
            // InputActions raises Down before Up and Hold in the same frame, so the new snapshot
            // is already in place for them. If element A is on top at Down and B covers it before
            // release, the Up still reaches A's listener.
            if (actionType == ActionTypes.Down)
            {
                _listenersForMouseDownEvent = new List<IInputListener>(_activeListeners);
            }

            List<IInputListener> listeners = null;

            if (actionType == ActionTypes.Up || actionType == ActionTypes.Hold)
            {
                listeners = new List<IInputListener>(_listenersForMouseDownEvent);
            }
            else
            {
                listeners = new List<IInputListener>(_activeListeners);
            }

            foreach (var listener in listeners)
            {
                listener.HandleMouseAction(actionType, buttonTypes, mousePosition);
            }
        }

        public void HandleWheelAction(float axis)
        {
            var listeners = new List<IInputListener>(_activeListeners);
            foreach (var listener in listeners)
            {
                listener.HandleWheelAction(axis);
            }
        }

        #endregion

        /// <summary>
        /// Unsubscribes from the elements and the events but leaves _listeners populated.
        /// </summary>
        public void Dispose()
        {
            foreach (var inputListenersPair in _listeners)
            {
                inputListenersPair.RelatedUiElement.IsOnTopStateChanged -= RecalcActiveListeners;
            }

            _inputActions.KeyEvent -= HandleKeyAction;
            _inputActions.MouseEvent -= HandleMouseAction;
            _inputActions.ScrollWheelEvent -= HandleWheelAction;
        }

	    private class InputListenersPair
	    {
	        public IInputListener Listener { get; set; }

	        public IStackableUiElement RelatedUiElement { get; set; }
	    }
        
    }
}
