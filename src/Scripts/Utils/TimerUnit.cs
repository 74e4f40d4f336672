/*
 * A timer that subscribes to a shared update manager when it is constructed and is then ticked
 * through UpdateT. While started, it adds elapsed time, or subtracts it in reverse mode.
 * Separately from Start and Stop, it counts down queued delayed actions and fires them. When it is
 * built with a stackable UI element, both the clock and the delayed actions freeze while that
 * element is not on top. Dispose must be called to unsubscribe.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.MonoBehaviourSimulation;
using Assets.Scripts.UI.Core.Stacking;

namespace Assets.Scripts.Utils
{
    public class TimerUnit : IDisposable, IUpdatable
    {
        private class DelayedAction
        {
            public float TimeLeft { get; set; }

            public Action Action { get; set; }
        }

        #region Fields

        private float _timeFromStartup;
        private bool _reverse;
        private bool _started;
        private IStackableUiElement _stackableUiElement;

        private readonly List<DelayedAction> _delayedActions = new List<DelayedAction>();

        #endregion

        #region Ctor

        public TimerUnit(bool reverse = false)
        {
            Init(reverse);
        }

        public TimerUnit(IStackableUiElement stackableUiElement, bool reverse = false)
        {
            _stackableUiElement = stackableUiElement;
            Init(reverse);
        }

        #endregion

        #region Properties

        public float TimeFromStartup
        {
            get { return _timeFromStartup; }
            set { _timeFromStartup = value; }
        }

        public bool IsTimeNegative
        {
            // Only goes negative in reverse mode or when TimeFromStartup is set negative.
            get { return _timeFromStartup < 0; }
        }

        #endregion

        private void Init(bool reverse)
        {
            _reverse = reverse;

            UnitySingleton<MonoBehaviourMessagesManager>.Instance.Subscribe(this);
        }

        public void Dispose()
        {
            UnitySingleton<MonoBehaviourMessagesManager>.Instance.Unsubscribe(this);
        }

        public void Start()
        {
            _started = true;
        }

        public void Stop()
        {
            _started = false;
        }

        public void Reset()
        {
            _timeFromStartup = 0f;
        }

        public void UpdateT(float deltaTime)
        {
            // A covered element freezes everything, including delayed actions.
            if (_stackableUiElement != null && !_stackableUiElement.IsOnTop)
            {
                return;
            }

            if (_started)
            {
                _timeFromStartup += (_reverse ? -1 : 1) * deltaTime;
            }

            // Iterates a snapshot so callbacks can queue or cancel actions without changing the
            // list being enumerated. The Contains check skips actions that an earlier callback in
            // the same tick has cancelled.
            var pendingActions = new List<DelayedAction>(_delayedActions);
            pendingActions.ForEach(
                delayedAction =>
                {
                    if (!_delayedActions.Contains(delayedAction))
                    {
                        return;
                    }

                    delayedAction.TimeLeft -= deltaTime;
                    // Fires only when strictly below zero, so an action queued with time 0 fires
                    // on the first tick that has a positive delta.
                    if (delayedAction.TimeLeft < 0)
                    {
                        delayedAction.Action();
                    }
                });

            // Removes only fired actions from the snapshot. Actions queued during this tick stay
            // in the list and are processed on the next tick.
            _delayedActions.RemoveAll(
                delayedAction => delayedAction.TimeLeft < 0 && pendingActions.Contains(delayedAction));
        }

        public void InvokeLater(Action action, float time)
        {
            _delayedActions.Add(new DelayedAction {Action = action, TimeLeft = time});
        }

        public void CancelInvokeLater()
        {
            _delayedActions.Clear();
        }

        public void CancelInvokeLater(Action action)
        {
            // Removes every entry whose delegate equals the given one.
            _delayedActions.RemoveAll(delayedAction => delayedAction.Action == action);
        }
    }
}
