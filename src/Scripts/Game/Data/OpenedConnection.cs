using Assets.Scripts.AssetManagement;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
    /// <summary>
    /// Reply to "in.activegames": the room and user of a match that is still running for this
    /// player, if any. When there is one and neither a match nor the splash is on screen, the client
    /// rejoins it (the sign-in's answer comes during the splash; the home screen asks again).
    /// </summary>
    public class OpenedConnection : BaseResponse
    {
        private string _roomId;
        private string _userId;

        public OpenedConnection()
        {
        }

        public string RoomId
        {
            get { return _roomId; }
        }

        public string UserId
        {
            get { return _userId; }
        }

        public bool HasOpenedGame
        {
            get { return !string.IsNullOrEmpty(_roomId) && !string.IsNullOrEmpty(_userId); }
        }

        public override IResponse Init(JSONObject json)
        {
            base.Init(json);
            json.GetField(ref _roomId, TYPE_KEY_ROOMID, s => _roomId = null);
            json.GetField(ref _userId, TYPE_KEY_USERID, s => _userId = null);
            InProgress = false;
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new OpenedConnection();
        }

        public override void Perfom()
        {
            if (!HasOpenedGame || !UnitySingleton<MainMenuManager>.HasInstance())
            {
                return;
            }
            if (SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() == "GameScene" || SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() == "SplashScene")
            {
                return;
            }

            UnitySingleton<MainMenuManager>.Instance.Reconnect();
        }
    }
}
