/*
 * Builds a UserState from the message's user field through the registered "userstate" request and
 * reads the message type. Perfom then hands that state to the shared "out.getfriends" GetFriends
 * instance through UpdateFriend with true, the same call that FriendOnline makes.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Utils;

namespace Assets.Scripts.Game.Friends
{
    public class FriendOffline : BaseResponse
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
            // A missing type field leaves the type null.
            json.GetField(ref _type, TYPE_KEY_TYPE, s => { _type = null; });
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new FriendOffline();
        }

        public override void Perfom()
        {
            var pack = (GetFriends) SimpleSingleton<GlobalManager>.Instance.Requests["out.getfriends"];
            pack.UpdateFriend(_userState, true);
        }
    }
}
