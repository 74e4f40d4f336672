/*
 * Singleton map from a friend string to a room string. Setting the same friend again overwrites
 * the earlier room.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;

namespace Assets.Scripts.Game.Friends
{
    public class FriendRoomCache : SimpleSingleton<FriendRoomCache>
    {
        private readonly Dictionary<string, string> _friendRooms = new Dictionary<string, string>();

        public void SetFriendsRoom(string friend, string room)
        {
            _friendRooms[friend] = room;
        }

        public string GetFriendRoom(string friend)
        {
            // Throws KeyNotFoundException for a friend that was never set, so callers must set a
            // room first.
            return _friendRooms[friend];
        }
    }
}
