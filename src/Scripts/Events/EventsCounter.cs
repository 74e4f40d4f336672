using System;

namespace Assets.Scripts.Events
{
    /// <summary>
    /// Counts the events of one type whose payload passes a filter.
    /// </summary>
    public class EventsCounter
    {
        private readonly Func<CustomObject, bool> _filter;

        public EventsCounter(IEventsManager eventsManager, EventTypes type, Func<CustomObject, bool> filter)
        {
            _filter = filter;
            eventsManager.Subscribe(type, OnEvent);
        }

        public int Count { get; private set; }

        private void OnEvent(CustomObject data)
        {
            if (_filter == null || _filter(data))
            {
                Count++;
            }
        }
    }
}
