/*
 * Describes one lobby room: its id and the players in it. Init rebuilds the player list from the
 * users array, using the "userinfo" factory for each entry. RoomList keys rooms by RoomId.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Game.Data.Lobby
{
    public class LobbyRoom : BaseResponse
    {
        #region Fields
        #region Queries
        private string _roomId;
        private List<UserInfo> _players = new List<UserInfo>();
        public List<UserInfo> Players
        {
            get { return _players; }
        }

        public string RoomId
        {
            get { return _roomId; }
        }
        #endregion
        #endregion

        #region Methods
        #region LobbyRoom()
        public LobbyRoom()
        {}
        #endregion
        #endregion

        #region Methods implementation
        public override Interfaces.IResponse Init(JSONObject json)
        {
            // Cleared first so that parsing again replaces the players rather than adding to them.
            _players.Clear();
            for (int i = 0; i < json[TYPE_KEY_USERS].Count; ++i)
            {
                Players.Add((UserInfo) Engine.SimpleSingleton<GlobalManager>.Instance.Requests["userinfo"].Create(json [TYPE_KEY_USERS] [i], false));
            }
            // A missing room id leaves RoomId null, which RoomList cannot use as a dictionary key.
            json.GetField(ref _roomId, TYPE_KEY_ROOMID, s =>
            {
                _roomId = null;
            });
            json.GetField(ref _type, TYPE_KEY_TYPE, s =>
            {
                _type = null;
            });
            return this;
        }

        public override Interfaces.IResponse CreateInstance()
        {
            return new LobbyRoom();
        }

        /// <summary>
        /// Rooms need no action once parsed; RoomList sends the updates.
        /// </summary>
        public override void Perfom()
        {
        }
        #endregion
    }
}
