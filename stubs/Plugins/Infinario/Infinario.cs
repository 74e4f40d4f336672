// Stand-in for the Infinario analytics SDK: holds the project, customer and session state in memory; with no network no event is sent.
using System.Collections.Generic;

namespace Infinario
{
    /// <summary>The names of the customer ids passed to Identify.</summary>
    public static class Constants
    {
        public const string ID_REGISTERED = "registered";
        public const string ID_USER = "user";
    }

    /// <summary>The analytics client: one per process. Events are dropped since nothing can be sent.</summary>
    public class Infinario
    {
        private static Infinario _instance;

        private readonly Dictionary<string, object> _customerIds = new Dictionary<string, object>();
        private readonly Dictionary<string, object> _customerProperties = new Dictionary<string, object>();
        private string _projectToken;
        private string _appVersion;
        private bool _sessionStarted;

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

        /// <summary>Not sent: no network.</summary>
        public void Track(string eventType)
        {
        }

        /// <summary>Not sent: no network.</summary>
        public void Track(string eventType, Dictionary<string, object> properties)
        {
        }

        /// <summary>Not sent: no network.</summary>
        public void Track(string eventType, Dictionary<string, object> properties, double timestamp)
        {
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

        /// <summary>Not sent: no network.</summary>
        public void TrackVirtualPayment(string currency, long amount, string itemName, string itemType)
        {
        }
    }
}
