/*
 * Stores one UI element's key, mouse-button and wheel handlers and runs them when
 * InputListenersStack passes input through the IInputListener methods. Registration methods fill
 * nested dictionaries created on first use, while dispatch looks handlers up without creating
 * entries. Mouse and wheel dispatch walk copies, so handlers may change the registrations while
 * running. The constructor joins the stack, and Dispose leaves it and clears everything.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.InputHandlers;
using UnityEngine;

namespace Assets.Scripts.UI.Core.Stacking
{
    /// <summary>
    /// Input listener of one UI element: it is registered in InputListenersStack with that element,
    /// so its handlers run only while the element is on top. A key action has one handler per key
    /// and phase; mouse and wheel handlers are kept in lists.
    /// </summary>
    public class StackableUiInputListener : IInputListener, IDisposable
    {
        /// <summary>
        /// Inner dictionaries are made on a key's first override and kept even after all its phases
        /// are removed.
        /// </summary>
        private readonly Dictionary<KeyCode, Dictionary<ActionTypes, Action>> _keyActions = new Dictionary<KeyCode, Dictionary<ActionTypes, Action>>();

        /// <summary>
        /// The same delegate may be added twice and then runs twice per event; a removal takes out
        /// one occurrence.
        /// </summary>
        private readonly Dictionary<MouseButtonTypes, Dictionary<ActionTypes, List<Action<Vector2>>>> _mouseActions = new Dictionary<MouseButtonTypes, Dictionary<ActionTypes, List<Action<Vector2>>>>();

        private readonly List<InputActions.ScrollWheelAction> _wheelActions = new List<InputActions.ScrollWheelAction>();

        private bool _disposed;

        public StackableUiInputListener(IStackableUiElement relatedUiElement)
        {
            // Joining happens in the constructor, before any handler is set, so calls that arrive
            // until then find nothing to run.
            SimpleSingleton<InputListenersStack>.Instance.AddInputListener(this, relatedUiElement);
        }

        public void OverrideKeyAction(KeyCode keyCode, ActionTypes actionType, Action action)
        {
            Dictionary<ActionTypes, Action> actions;
            if (!_keyActions.TryGetValue(keyCode, out actions))
            {
                actions = new Dictionary<ActionTypes, Action>();
                _keyActions[keyCode] = actions;
            }

            // Assigning replaces any earlier handler for this key and phase; a null action is
            // stored and skipped at dispatch.
            actions[actionType] = action;
        }

        public void RemoveKeyAction(KeyCode keyCode, ActionTypes actionType)
        {
            Dictionary<ActionTypes, Action> actions;
            if (_keyActions.TryGetValue(keyCode, out actions))
            {
                actions.Remove(actionType);
            }
        }

        public void AddMouseListener(MouseButtonTypes mouseButtonType, ActionTypes actionType, Action<Vector2> action)
        {
            GetMouseActions(mouseButtonType, actionType).Add(action);
        }

        public void RemoveMouseListener(MouseButtonTypes mouseButtonType, ActionTypes actionType, Action<Vector2> action)
        {
            // Even a removal goes through GetMouseActions, so it may create empty entries for this
            // button and phase.
            GetMouseActions(mouseButtonType, actionType).Remove(action);
        }

        public void RemoveAllMouseActions(MouseButtonTypes mouseButtonType, ActionTypes actionType)
        {
            // Only this button and phase are cleared; other phases keep their handlers.
            GetMouseActions(mouseButtonType, actionType).Clear();
        }

        public void AddWheelListener(InputActions.ScrollWheelAction action)
        {
            _wheelActions.Add(action);
        }

        public void RemoveWheelListener(InputActions.ScrollWheelAction action)
        {
            _wheelActions.Remove(action);
        }

        public void RemoveAllWheelListeners()
        {
            _wheelActions.Clear();
        }

        #region IInputListener

        public void HandleWheelAction(float axis)
        {
            // Handlers may add or remove wheel listeners, so a copy is walked.
            foreach (var action in _wheelActions.ToArray())
            {
                action(axis);
            }
        }

        public void HandleKeyAction(ActionTypes actionType, KeyCode keyCode)
        {
            Dictionary<ActionTypes, Action> actions;
            Action action;
            if (_keyActions.TryGetValue(keyCode, out actions) && actions.TryGetValue(actionType, out action) && action != null)
            {
                action();
            }
        }

        public void HandleMouseAction(ActionTypes actionType, MouseButtonTypes mouseButtonType, Vector2 mousePosition)
        {
            Dictionary<ActionTypes, List<Action<Vector2>>> byAction;
            List<Action<Vector2>> actions;
            // A button or phase with no entry returns early; an empty list just runs nothing.
            if (!_mouseActions.TryGetValue(mouseButtonType, out byAction) || !byAction.TryGetValue(actionType, out actions))
            {
                return;
            }

            // Walks a copy, as the wheel dispatch does, so handlers may add or remove mouse
            // listeners while this loop runs.
            foreach (var action in actions.ToArray())
            {
                action(mousePosition);
            }
        }

        #endregion

        /// <summary>
        /// Leaves InputListenersStack and forgets every handler; calling it again does nothing.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            // After this the listener is out of the stack, and with the handlers cleared, later
            // direct calls to the Handle methods do nothing.
            SimpleSingleton<InputListenersStack>.Instance.RemoveInputListener(this);
            _keyActions.Clear();
            _mouseActions.Clear();
            _wheelActions.Clear();
        }

        /// <summary>
        /// Creates the inner dictionary and list on first request, so callers always get a list
        /// they can change.
        /// </summary>
        private List<Action<Vector2>> GetMouseActions(MouseButtonTypes mouseButtonType, ActionTypes actionType)
        {
            Dictionary<ActionTypes, List<Action<Vector2>>> byAction;
            if (!_mouseActions.TryGetValue(mouseButtonType, out byAction))
            {
                byAction = new Dictionary<ActionTypes, List<Action<Vector2>>>();
                _mouseActions[mouseButtonType] = byAction;
            }

            List<Action<Vector2>> actions;
            if (!byAction.TryGetValue(actionType, out actions))
            {
                actions = new List<Action<Vector2>>();
                byAction[actionType] = actions;
            }

            return actions;
        }
    }
}
