/*
 * Holds the ban list parsed from the users array. It exposes the most recently constructed
 * instance statically, so other responses can add, remove or replace entries by Uid.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data.BlackList {
    public class GetBanUsers : BaseResponse {
        private static GetBanUsers _instance;

        public static GetBanUsers Instance {
            get { return _instance; }
        }

        private List<UserState> _banList = new List<UserState>();

        public List<UserState> BanList {
            get { return _banList; }
        }

        public GetBanUsers() {
            // Every construction, including each CreateInstance call, replaces the static
            // instance. Instance therefore points to the newest object, which may be a factory or
            // a list that is still empty before Init runs.
            _instance = this;
        }

        public override IResponse Init(JSONObject json) {
            // Appends without clearing; since a fresh instance starts empty, the list mirrors the
            // users array in order, duplicates included.
            for (int i = 0; i < json[TYPE_KEY_USERS].Count; i++) {
                BanList.Add(
                    (UserState)
                        SimpleSingleton<GlobalManager>.Instance.Requests["userstate"].Create(json[TYPE_KEY_USERS][i]));
            }
            json.GetField(ref _type, TYPE_KEY_TYPE, delegate(string s) { _type = null; });

            return this;
        }

        public override IResponse CreateInstance() {
            return new GetBanUsers();
        }
        public void RemoveBanedUser(UserState user) {
            for (int i = 0; i < BanList.Count; i++) {
                // Only the first entry with a matching Uid is removed.
                if (BanList[i].Uid == user.Uid) {
                    BanList.RemoveAt(i);
                    break;
                }
            }
            // Perfom is empty in this class, so this call has no effect.
            Perfom();
        }

        public void AddBanedUser(UserState user) {
            // Skips a user whose Uid is already present, so repeated adds do not create
            // duplicates.
            if (BanList.Find(p => p.Uid == user.Uid) == null) {
                BanList.Add(user);
            }

            Perfom();
        }

        public override void Perfom() {
        }

        public void UpdateFriend(UserState us) {
            // Replaces the entry in place so it keeps its position; a user not in the list is not
            // added.
            for (int i = 0; i < BanList.Count; i++) {
                if (BanList[i].Uid == us.Uid) {
                    BanList.RemoveAt(i);
                    BanList.Insert(i, us);
                    break;
                }
            }
        }
    }
}
