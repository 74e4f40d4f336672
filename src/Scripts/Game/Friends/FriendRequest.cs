/*
 * Reads an rc code and the message type. In Perfom, an rc of 13 shows an information popup with
 * the "blocked_inforamtion" string, and in every case the friends list is requested again.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Localization;
using Assets.Scripts.Popups;
using Assets.Scripts.Utils;

namespace Assets.Scripts.Game.Friends
{
    public class FriendRequest : BaseResponse
    {
        private int _rc;

        public override IResponse Init(JSONObject json)
        {
            // A missing rc falls back to 0, which shows no popup.
            json.GetField(ref _rc, "rc", s => { _rc = 0; });
            json.GetField(ref _type, TYPE_KEY_TYPE, s => { _type = null; });
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new FriendRequest();
        }

        public override void Perfom()
        {
            if (_rc == 13)
                SimpleSingleton<PopupController>.Instance.ShowInformationPopup(SimpleSingleton<Strings>.Instance.GetString("blocked_inforamtion"));
            UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.RequestFriends();
        }
    }
}
