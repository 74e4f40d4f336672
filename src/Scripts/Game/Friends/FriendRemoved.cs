/*
 * Parses the removed friend's UserState from the user field. Perfom then closes the chat if it is
 * open with that uid, reports the removal to the notification center, and removes the friend from
 * the shared GetFriends list.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Utils;

namespace Assets.Scripts.Game.Friends
{
    public class FriendRemoved : BaseResponse
    {
        private UserState _userState;

        public UserState UserState
        {
            get { return _userState; }
        }

        public override IResponse Init(JSONObject json)
        {
            _userState =
                (UserState)
                    SimpleSingleton<GlobalManager>.Instance.Requests["userstate"].Create(json[TYPE_KEY_USER], false);
            json.GetField(ref _type, TYPE_KEY_TYPE, s => { _type = null; });
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new FriendRemoved();
        }

        public override void Perfom()
        {
            // The null check comes first because no chat user may be set, and the uid comparison
            // needs one.
            if (UnitySingleton<MainMenuManager>.Instance.CurrentChatUser != null &&
                UserState.Uid == UnitySingleton<MainMenuManager>.Instance.CurrentChatUser.Uid)
                UnitySingleton<MainMenuManager>.Instance.ShowChat = false;
            // The notification center gets the same parsed state that is passed to RemoveFriend
            // next.
            SimpleSingleton<NotificationCenterManager>.Instance.FriendRemoved(_userState);
            var pack = (GetFriends) SimpleSingleton<GlobalManager>.Instance.Requests["out.getfriends"];
            pack.RemoveFriend(_userState);
        }
    }
}
