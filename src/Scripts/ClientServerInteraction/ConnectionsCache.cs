/*
 * Reports socket authorizations to analytics and tells first connections apart from reconnections
 * within one session. The main socket's id is kept as a single value and room socket ids in a set;
 * a Logout event clears both so the next session starts fresh.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Events;
using Assets.Scripts.Analytics;

namespace Assets.Scripts.ClientServerInteraction
{
    public class ConnectionsCache : SimpleSingleton<ConnectionsCache>
    {
        private string _lastSessionId;
        private HashSet<string> _roomIds = new HashSet<string>();

        public ConnectionsCache()
        {
            Init();

            Assets.Dependencies.GlobalRoot.Instance.EventsManager.Subscribe(EventTypes.Logout, OnNewSession);
        }

        private void Init()
        {
            _roomIds.Clear();
            _lastSessionId = null;
        }

        /// <summary>
        /// A null id is ignored. For the main socket, an earlier main id means this is a reconnect,
        /// which is reported before the new id replaces the old one. A room id seen before is
        /// reported the same way, and every room auth carries the current main id.
        /// </summary>
        public void OnConnect(bool isMainSocket, string connectionId, int rc)
        {
            if (connectionId == null)
            {
                return;
            }

            if (isMainSocket)
            {
                if (_lastSessionId != null)
                {
                    ConcreteAnalyticsEvents.SHReconnectClient(isMainSocket, rc);
                }
                _lastSessionId = connectionId;

                ConcreteAnalyticsEvents.SHAuthClient(_lastSessionId, null, isMainSocket, rc);
            }
            else
            {
                if (_roomIds.Contains(connectionId))
                {
                    ConcreteAnalyticsEvents.SHReconnectClient(isMainSocket, rc);
                }
                _roomIds.Add(connectionId);

                ConcreteAnalyticsEvents.SHAuthClient(_lastSessionId, connectionId, isMainSocket, rc);
            }
        }
        
        private void OnNewSession(CustomObject unused)
        {
            Init();
        }
    }
}
