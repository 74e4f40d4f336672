/*
 * Contract for subscribing to, unsubscribing from and raising EventTypes events, with an optional
 * payload and sender.
 */
using System;

namespace Assets.Scripts.Events
{
    public interface IEventsManager
    {
        void Subscribe(EventTypes type, Action<CustomObject> handler);

        void Unsubscribe(EventTypes type, Action<CustomObject> handler);

        void Notify(EventTypes type);

        void Notify(EventTypes type, CustomObject data);

        /// <summary>
        /// In EventsManager the sender only appears in the debug log line.
        /// </summary>
        void Notify(EventTypes type, CustomObject data, object sender);
    }
}
