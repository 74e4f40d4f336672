using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace Assets.Scripts.UI.Core.UiInfluence
{
    /// <summary>
    /// A control's value event passing its new value to one handler: one handler per event is kept, so
    /// binding the control again replaces the earlier handler and leaves other listeners alone.
    /// </summary>
    public abstract class UnityEventUiInfluence<T> : IUiInfluence<T>
    {
        private static readonly Dictionary<UnityEvent<T>, KeyValuePair<UnityEngine.Object, UnityAction<T>>> RegisteredActions =
            new Dictionary<UnityEvent<T>, KeyValuePair<UnityEngine.Object, UnityAction<T>>>();

        private readonly UnityEngine.Object _control;

        protected UnityEventUiInfluence(UnityEngine.Object control)
        {
            _control = control;
        }

        /// <summary>The event of the control that the handler listens to.</summary>
        protected abstract UnityEvent<T> Event { get; }

        /// <summary>How a value of the event reaches the handler; by default every value does.</summary>
        protected virtual UnityAction<T> Listener(Action<T> action)
        {
            return value => action(value);
        }

        public void Register(Action<T> action)
        {
            if (_control == null)
            {
                return;
            }

            Unregister();
            UnityAction<T> listener = Listener(action);
            Event.AddListener(listener);
            RegisteredActions[Event] = new KeyValuePair<UnityEngine.Object, UnityAction<T>>(_control, listener);
        }

        public void Unregister()
        {
            foreach (var gone in RegisteredActions.Where(r => r.Value.Key == null).Select(r => r.Key).ToList())
            {
                RegisteredActions.Remove(gone);
            }

            if (_control == null)
            {
                return;
            }

            KeyValuePair<UnityEngine.Object, UnityAction<T>> registered;
            if (RegisteredActions.TryGetValue(Event, out registered))
            {
                Event.RemoveListener(registered.Value);
                RegisteredActions.Remove(Event);
            }
        }
    }
}
