/*
 * Parses the friend's UserState from the user field. Perfom hands it to the shared GetFriends
 * instance through UpdateFriend with false, where FriendOnline and FriendOffline pass true.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Utils;

namespace Assets.Scripts.Game.Friends
{
    public class FriendUpdate : BaseResponse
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
            return new FriendUpdate();
        }

        public override void Perfom()
        {
            var pack = (GetFriends) SimpleSingleton<GlobalManager>.Instance.Requests["out.getfriends"];
            pack.UpdateFriend(_userState, false);
        }
    }
}
