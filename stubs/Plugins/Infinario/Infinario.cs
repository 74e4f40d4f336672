// Stand-in for the Infinario analytics SDK: holds the project, customer and session state in memory and queues the tracked events; with no network the queue is never flushed.
using System.Collections.Generic;

namespace Infinario
{
    /// <summary>The names of the customer ids passed to Identify.</summary>
    public static class Constants
    {
        public const string ID_REGISTERED = "registered";
        public const string ID_USER = "user";
    }

    /// <summary>A tracked event waiting in the client's queue.</summary>
    public sealed class QueuedEvent
    {
        public string Type { get; internal set; }
        public Dictionary<string, object> Properties { get; internal set; }
        public double? Timestamp { get; internal set; }
    }

    /// <summary>The analytics client: one per process. Tracked events wait in its queue, since nothing can be sent.</summary>
    public class Infinario
    {
        private static Infinario _instance;

        private readonly Dictionary<string, object> _customerIds = new Dictionary<string, object>();
        private readonly Dictionary<string, object> _customerProperties = new Dictionary<string, object>();
        private string _projectToken;
        private string _appVersion;
        private bool _sessionStarted;
        private readonly List<QueuedEvent> _queue = new List<QueuedEvent>();

        private Infinario()
        {
        }

        /// <summary>The one client.</summary>
        public static Infinario GetInstance()
        {
            if (_instance == null)
            {
                _instance = new Infinario();
            }
            return _instance;
        }

        /// <summary>Stores the project token and application version.</summary>
        public void Initialize(string projectToken, string appVersion)
        {
            _projectToken = projectToken;
            _appVersion = appVersion;
        }

        /// <summary>Identifies the customer by a registered id.</summary>
        public void Identify(string registeredId)
        {
            _customerIds[Constants.ID_REGISTERED] = registeredId;
        }

        /// <summary>Identifies the customer by the given ids.</summary>
        public void Identify(Dictionary<string, object> customerIds)
        {
            foreach (KeyValuePair<string, object> pair in customerIds)
            {
                _customerIds[pair.Key] = pair.Value;
            }
        }

        /// <summary>Updates the customer's properties.</summary>
        public void Update(Dictionary<string, object> properties)
        {
            foreach (KeyValuePair<string, object> pair in properties)
            {
                _customerProperties[pair.Key] = pair.Value;
            }
        }

        /// <summary>The events tracked so far, oldest first (queued, never flushed: no network).</summary>
        public IList<QueuedEvent> QueuedEvents
        {
            get { return _queue.AsReadOnly(); }
        }

        /// <summary>The ids the customer was identified by.</summary>
        public IDictionary<string, object> CustomerIds
        {
            get { return new Dictionary<string, object>(_customerIds); }
        }

        /// <summary>The customer's properties.</summary>
        public IDictionary<string, object> CustomerProperties
        {
            get { return new Dictionary<string, object>(_customerProperties); }
        }

        /// <summary>Queues the event (not sent: no network).</summary>
        public void Track(string eventType)
        {
            Track(eventType, null);
        }

        /// <summary>Queues the event (not sent: no network).</summary>
        public void Track(string eventType, Dictionary<string, object> properties)
        {
            Enqueue(eventType, properties, null);
        }

        /// <summary>Queues the event with its timestamp (not sent: no network).</summary>
        public void Track(string eventType, Dictionary<string, object> properties, double timestamp)
        {
            Enqueue(eventType, properties, timestamp);
        }

        private void Enqueue(string eventType, Dictionary<string, object> properties, double? timestamp)
        {
            _queue.Add(new QueuedEvent
            {
                Type = eventType,
                Properties = properties == null ? new Dictionary<string, object>() : new Dictionary<string, object>(properties),
                Timestamp = timestamp
            });
        }

        /// <summary>Marks a session as running (the start event is not sent).</summary>
        public void TrackSessionStart()
        {
            _sessionStarted = true;
        }

        /// <summary>Marks the session as over (the end event is not sent).</summary>
        public void TrackSessionEnd()
        {
            _sessionStarted = false;
        }

        /// <summary>Queues a virtual_payment event (not sent: no network).</summary>
        public void TrackVirtualPayment(string currency, long amount, string itemName, string itemType)
        {
            Enqueue("virtual_payment", new Dictionary<string, object>
            {
                { "currency", currency },
                { "amount", amount },
                { "item_name", itemName },
                { "item_type", itemType }
            }, null);
        }
    }
}
