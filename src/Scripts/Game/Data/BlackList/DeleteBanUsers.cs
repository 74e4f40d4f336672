/*
 * Handles the reply to removing a user from the ban list; when rc is 0, the entry with the same
 * Uid is dropped from the list held by GetBanUsers.Instance.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data.BlackList {
    public class DeleteBanUsers : BaseResponse {
        private UserState _userstate;
        private int _rc;

        public override IResponse Init(JSONObject json) {
            // A missing rc reads as 0, so the reply counts as a success.
            json.GetField(ref _rc, "rc", delegate(string s) { _rc = 0; });
            _userstate =
                (UserState)
                    SimpleSingleton<GlobalManager>.Instance.Requests["userstate"].Create(json[TYPE_KEY_USER]);
            json.GetField(ref _type, TYPE_KEY_TYPE, delegate(string s) { _type = null; });

            return this;
        }

        public override IResponse CreateInstance() {
            return new DeleteBanUsers();
        }

        public override void Perfom() {
            if (_rc == 0) {
                // Removal matches by Uid, not by reference, so this freshly parsed UserState still
                // finds the stored entry.
                GetBanUsers.Instance.RemoveBanedUser(_userstate);
            }
        }
    }
}
