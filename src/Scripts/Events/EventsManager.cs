/*
 * Keeps one handler list per event type and creates it on the first subscription. Every Notify
 * overload ends in the three-argument one, which logs the event and passes the payload to each
 * handler.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Log;

namespace Assets.Scripts.Events
{
    /// <summary>
    /// Calls every handler subscribed to an event type, in subscription order. Handlers added or removed
    /// while an event is raised take effect from the next event.
    /// </summary>
    public class EventsManager : IEventsManager
    {
        private readonly Dictionary<EventTypes, List<Action<CustomObject>>> _handlers = new Dictionary<EventTypes, List<Action<CustomObject>>>();

        public void Subscribe(EventTypes type, Action<CustomObject> handler)
        {
            List<Action<CustomObject>> list;
            if (!_handlers.TryGetValue(type, out list))
            {
                list = new List<Action<CustomObject>>();
                _handlers[type] = list;
            }
            // There is no duplicate check. A handler subscribed twice is called twice per event,
            // and one Unsubscribe removes only its first copy.
            list.Add(handler);
        }

        public void Unsubscribe(EventTypes type, Action<CustomObject> handler)
        {
            List<Action<CustomObject>> list;
            if (_handlers.TryGetValue(type, out list))
            {
                // Removing an unknown handler or type does nothing. A list that becomes empty
                // stays in the dictionary.
                list.Remove(handler);
            }
        }

        public void Notify(EventTypes type)
        {
            Notify(type, CustomObject.Empty, null);
        }

        public void Notify(EventTypes type, CustomObject data)
        {
            Notify(type, data, null);
        }

        public void Notify(EventTypes type, CustomObject data, object sender)
        {
            List<Action<CustomObject>> list;
            if (!_handlers.TryGetValue(type, out list))
            {
                // A type that never had a subscriber returns before logging. A type whose list has
                // since emptied still writes the debug line.
                return;
            }
            ScLogger.D("Event " + type + (sender == null ? string.Empty : " from " + sender), ScLogger.ModuleType.GameEvent);
            // Iterating over a copy lets handlers subscribe or unsubscribe during the call. A
            // handler that throws stops the ones after it.
            foreach (Action<CustomObject> handler in list.ToArray())
            {
                // A null payload is replaced by Empty, so handlers can call GetValue without
                // checking for null.
                handler(data ?? CustomObject.Empty);
            }
        }
    }
}
