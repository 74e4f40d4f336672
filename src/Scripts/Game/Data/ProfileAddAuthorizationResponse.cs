using Assets.Scripts.ClientServerInteraction.ConnectorsToServer;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
    /// <summary>
    /// Result of linking a platform account (Google Play, Game Center) to the profile; rc 0 is
    /// success. The linking connector is told the outcome, which releases its lock.
    /// </summary>
    public class ProfileAddAuthorizationResponse : BaseResponse
    {
        private int _rc;

        public ProfileAddAuthorizationResponse()
        {
        }

        public int Rc
        {
            get { return _rc; }
        }

        public override IResponse Init(JSONObject json)
        {
            base.Init(json);
            json.GetField(ref _rc, "rc", s => _rc = -1);
            InProgress = false;
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new ProfileAddAuthorizationResponse();
        }

        public override void Perfom()
        {
            UnitySingleton<MobileConnectorWhenNotMobileAuthIsUsing>.Instance.OnConnectAccountResult(_rc == 0);
        }
    }
}
