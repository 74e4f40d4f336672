/*
 * Handles the reply to adding a user to the ban list: it parses the result code and the user
 * record, and on success adds that user to the list held by the current GetBanUsers instance.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data.BlackList {
    public class AddBanUsers : BaseResponse {
        private UserState _userstate;
        private int _rc;

        public override IResponse Init(JSONObject json) {
            // A missing rc reads as 0, which Perfom treats as success.
            json.GetField(ref _rc, "rc", delegate(string s) { _rc = 0; });
            // Parsed through the prototype registered under userstate; the cast requires that
            // prototype's Create to return a UserState.
            _userstate =
                (UserState)
                    SimpleSingleton<GlobalManager>.Instance.Requests["userstate"].Create(json[TYPE_KEY_USER]);
            json.GetField(ref _type, TYPE_KEY_TYPE, delegate(string s) { _type = null; });

            return this;
        }

        public override IResponse CreateInstance() {
            return new AddBanUsers();
        }

        public override void Perfom() {
            if (_rc == 0) {
                // GetBanUsers.Instance is the most recently constructed GetBanUsers; the add is
                // skipped if a user with the same Uid is already listed.
                GetBanUsers.Instance.AddBanedUser(_userstate);
            }
        }
    }
}
