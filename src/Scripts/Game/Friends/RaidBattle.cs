/*
 * Handles the server message that announces a raid opponent. Init reads the message type, user id
 * and room id, with each field's fallback setting it to null. Perfom then resets the prepared
 * lobby room, stores both ids on the main menu, ends the raid search and starts the game.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Data.Lobby;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Raid;

namespace Assets.Scripts.Game.Friends
{
    /// <summary>
    /// A raid opponent was found. The user and room ids are stored so the game socket can tell the
    /// match is a raid battle, and the game starts.
    /// </summary>
    public class RaidBattle : BaseResponse
    {
        private string _userId;
        private string _roomId;

        public string UsedId
        {
            get { return _userId; }
        }

        public string RoomId
        {
            get { return _roomId; }
        }

        /// <summary>
        /// Only these three fields are read. A field the message lacks ends up null rather than
        /// keeping an earlier value.
        /// </summary>
        public override IResponse Init(JSONObject json)
        {
            json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);
            json.GetField(ref _userId, TYPE_KEY_USERID, s => _userId = null);
            json.GetField(ref _roomId, TYPE_KEY_ROOMID, s => _roomId = null);
            InProgress = false;
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new RaidBattle();
        }

        public override void Perfom()
        {
            // The direct cast throws if the request registry holds no PrepareRoom under this key.
            // Clearing IsSpectator marks the coming room as played, not watched.
            PrepareRoom prepareRoom = (PrepareRoom)SimpleSingleton<GlobalManager>.Instance.Requests["out.preparelobbyroom"];
            prepareRoom.IsSpectator = false;
            UnitySingleton<MainMenuManager>.Instance.LastUserId = _userId;
            UnitySingleton<MainMenuManager>.Instance.LastRoomId = _roomId;

            // The search flag is cleared before StartGame, so the raid search no longer shows as
            // running once the game starts.
            SimpleSingleton<RaidManager>.Instance.LookingForGameInProgress = false;
            UnitySingleton<MainMenuManager>.Instance.StartGame(false, false);
        }
    }
}
