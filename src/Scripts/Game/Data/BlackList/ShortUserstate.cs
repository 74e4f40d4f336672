/*
 * Parses a minimal user record (name, uid, rank) from server JSON and can convert it into a full
 * UserState. Perfom does nothing, so the object serves only as data.
 */
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data.BlackList {
    public class ShortUserstate :BaseResponse {
        private string _uid;
        private string _name;
        private int _rank;

        public ShortUserstate() {

        }

        public string Name {
            get { return _name; }
        }

        public string Uid {
            get { return _uid; }
        }

        public int Rank {
            get { return _rank; }
        }

        public override IResponse Init(JSONObject json) {
            json.GetField(ref _name, TYPE_KEY_NAME, delegate(string s) { _name = null; });
            // Uses the literal uid, the same value as TYPE_KEY_UID.
            json.GetField(ref _uid, "uid", delegate(string s) { _uid = null; });
            // A missing rank reads as 0, while a missing name or uid stays null.
            json.GetField(ref _rank, TYPE_KEY_RANK, delegate(string s) { _rank = 0; });
            json.GetField(ref _type, TYPE_KEY_TYPE, delegate(string s) { _type = null; });

            return this;
        }

        public override IResponse CreateInstance() {
            return new ShortUserstate();
        }

        public override void Perfom() {
        }

        public UserState ToUserState() {
            UserState us = new UserState();

            // Passes the parsed values along with false as the last argument; a null name or uid
            // is passed on unchanged.
            us.Init(_name, _uid, _rank, false);

            return us;
        }
    }
}
