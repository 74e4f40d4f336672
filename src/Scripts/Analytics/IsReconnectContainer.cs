/*
 * Keeps the set of room ids added through AddReconnectRoom for the life of the singleton.
 * MatchStatistics sends no start or finish reports for a game id found here, and no entries are
 * ever removed.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;

namespace Assets.Scripts.Analytics
{
    public class IsReconnectContainer : SimpleSingleton<IsReconnectContainer>
    {
        private HashSet<string> _reconnectRooms = new HashSet<string>();
        /// <summary>
        /// Adding an id that is already present has no effect.
        /// </summary>
        public void AddReconnectRoom(string roomId)
        {
            if (!_reconnectRooms.Contains(roomId))
            {
                _reconnectRooms.Add(roomId);
            }
        }

        public bool Contains(string roomId)
        {
            return _reconnectRooms.Contains(roomId);
        }
    }
}
