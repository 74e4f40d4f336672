/*
 * Keeps the lobby's rooms in a dictionary keyed by RoomId. Init replaces the whole set from the
 * rooms array without notifying anyone. AddRooms, RemoveRooms and RemoveRoom change the set
 * incrementally, and each ends by calling Perfom, which raises RoomListUpdated with this object.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Events;

namespace Assets.Scripts.Game.Data.Lobby
{
    public class RoomList : BaseResponse
    {
        #region Methods
        #region RoomList()
        public RoomList()
        {
        }
        #endregion
        #endregion

        #region Fields

#region Queries
#region Rooms
        /// <summary>
        /// Room ids are unique keys, so two rooms with the same id cannot both be held.
        /// </summary>
        private Dictionary<string, LobbyRoom> _rooms = new Dictionary<string, LobbyRoom>();
        public List<LobbyRoom> Rooms
        {
            // Builds a new list on every read, so changing the returned list does not change the
            // rooms held here.
            get { return _rooms.Values.ToList(); }
        }
        #endregion
        #endregion

        #region Methods
#region Clear()
        /// <summary>
        /// Unlike the other changes, Clear sends no RoomListUpdated.
        /// </summary>
        public void Clear()
        {
            _rooms.Clear();
        }
        #endregion

#region AddRoom()
        /// <summary>
        /// Works as an upsert: a room whose id is already present replaces the stored one. Adding
        /// "a" when "a" is held keeps the count the same; adding "b" raises it by one.
        /// </summary>
        public void AddRooms(List<LobbyRoom> rooms)
        {
            foreach (var room in rooms)
            {
                if (_rooms.ContainsKey(room.RoomId))
                {
                    _rooms[room.RoomId] = room;
                }
                else
                {
                    _rooms.Add(room.RoomId, room);
                }
            }

            // One notification per call, however many rooms were added, including an empty list.
            Perfom();
        }
        #endregion
        #region RemoveRoom()
        /// <summary>
        /// Ids that are not present are skipped without error, and the notification is still sent.
        /// </summary>
        public void RemoveRooms(List<LobbyRoom> rooms)
        {
            foreach (var room in rooms)
            {
                if (_rooms.ContainsKey(room.RoomId))
                {
                    _rooms.Remove(room.RoomId);
                }
            }

            Perfom();
        }
        /// <summary>
        /// Sends the notification even when the id was not found.
        /// </summary>
        public void RemoveRoom(string roomId)
        {
            if (_rooms.ContainsKey(roomId))
            {
                _rooms.Remove(roomId);
            }

            Perfom();
        }
        #endregion
        #endregion
        #endregion

        #region Methods implementation
        /// <summary>
        /// Uses Add, so a repeated RoomId in the payload throws ArgumentException, and a null
        /// RoomId throws ArgumentNullException.
        /// </summary>
        public override Interfaces.IResponse Init(JSONObject json)
        {
            _rooms.Clear();
            for (int i = 0; i < json[TYPE_KEY_ROOMS].Count; ++i)
            {
                LobbyRoom room = (LobbyRoom)Engine.SimpleSingleton<GlobalManager>.Instance.Requests["lobbyroom"].Create(json[TYPE_KEY_ROOMS][i], false);
                _rooms.Add(room.RoomId, room);
            }
            json.GetField(ref _type, TYPE_KEY_TYPE, s =>
            {
                _type = null;
            });                
            return this;
        }
        
        public override Interfaces.IResponse CreateInstance()
        {
            return new RoomList();
        }
        
        /// <summary>
        /// Called by every incremental change; Init does not call it.
        /// </summary>
        public override void Perfom()
        {
            EventsManager.Notify(EventTypes.RoomListUpdated, new CustomObject(this), this);
        }
        #endregion
    }
}
