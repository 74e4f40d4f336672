/*
 * Mutable pair of a room id and a user id, both starting as empty strings until the constructor
 * sets them.
 */
using UnityEngine;

namespace Assets.Scripts.Game
{
    public class Room
    {
        private string _roomId = string.Empty;
        private string _userId = string.Empty;
    
        public Room(string roomId, string userId)
        {
            _roomId = roomId;
            UserId = userId;
        }
    
        public string RoomId
        {
            get { return _roomId; }
            set { _roomId = value; }
        }
    
        public string UserId
        {
            get { return _userId; }
            set { _userId = value; }
        }
    }
}
