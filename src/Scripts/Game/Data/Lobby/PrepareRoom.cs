/*
 * Handles the response that places the user in a game room. Init reads the user id, room id, type
 * and result code, and resets IsSpectator. Perfom then, only when the result code is 0, stores the
 * ids on the MainMenuManager and starts the game.
 */
using Assets.Scripts.Engine;

namespace Assets.Scripts.Game.Data.Lobby
{
    public class PrepareRoom : BaseResponse
    {
        #region Methods
        #region PrepareRoom()
        public PrepareRoom()
        {}
        #endregion
        #endregion

        #region Fields
        #region Queries
        #region UserId
        private string _userID;

        public string UserId
        {
            get { return _userID; }
            set { _userID = value; }
        }
        #endregion

        #region RoomId
        private string _roomID;

        public string RoomId
        {
            get { return _roomID; }
            set { _roomID = value; }
        }
        #endregion

        #region IsSpectator
        private bool _isSpectator;
        public bool IsSpectator
        {
            get { return _isSpectator; }
            set { _isSpectator = value; }
        }
        #endregion

        #region PlayerIndex
        /// <summary>
        /// Init never sets this, so it keeps whatever value was last assigned, or 0.
        /// </summary>
        private int _playerIndex;
        public int PlayerIndex
        {
            get { return _playerIndex; }
            set { _playerIndex = value; }
        }
        #endregion

        #region Rc
        /// <summary>
        /// Read from the "rc" key, defaulting to 0 when absent; Perfom acts only when it is 0.
        /// </summary>
        private int _rc;
        #endregion
        #endregion
        #endregion

        #region Methods implementation
        public override Interfaces.IResponse Init(JSONObject json)
        {
            json.GetField(ref _userID, TYPE_KEY_USERID, s =>
            {
                _userID = null;
            });
            json.GetField(ref _roomID, TYPE_KEY_ROOMID, s =>
            {
                _roomID = null;
            });
            json.GetField(ref _type, TYPE_KEY_TYPE, s =>
            {
                _type = null;
            });
            json.GetField(ref _rc, "rc", s =>
            {
                _rc = 0;
            });                

            // Reset on every Init, so any spectator flag set earlier is lost once a new response
            // is parsed.
            _isSpectator = false;

            return this;
        }
        
        public override Interfaces.IResponse CreateInstance()
        {
            return new PrepareRoom();
        }
        
        public override void Perfom()
        {
            // A nonzero code returns without touching MainMenuManager, so the last user and room
            // ids stay as they were.
            if (_rc != 0) return;

            // The ids are stored before StartGame runs, so they are already set by the time the
            // game starts.
            UnitySingleton<MainMenuManager>.Instance.LastUserId = UserId;
            UnitySingleton<MainMenuManager>.Instance.LastRoomId = RoomId;
            UnitySingleton<MainMenuManager>.Instance.StartGame(true, false);
        }
        #endregion
    }
}
