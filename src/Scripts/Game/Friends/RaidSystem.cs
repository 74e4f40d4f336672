/*
 * Holds one raid star system read from a server JSON object, with no action of its own to perform.
 * Init copies the faction, difficulty, battles left, name and id, each with a fallback for when
 * the field is missing. It then rebuilds the list of next system ids and the prize list, and wraps
 * the rewards object in a RewardCollection. Prizes are made through the prototypes registered in
 * GlobalManager.Requests, keyed by each bonus entry's type string. UpdateRaidSystem creates one of
 * these from the nested system object of its own response.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Data;

namespace Assets.Scripts.Game.Friends {
    public class RaidSystem : BaseResponse {
        private int _rc;
        private int _difficulty;
        private string _id;
        private string _faction;
        private int _battlesLeft;
        private string _name;
        private List<string> _next = new List<string>();
        private RewardCollection _rewards;
        private List<Assets.Scripts.Raid.RaidPrize> _prizes = new List<Assets.Scripts.Raid.RaidPrize>();

        public RaidSystem() {
        }
        public int TotalBattlesToCapture {
            get
            {
                // Difficulty 2 maps to one battle, and every other value passes through unchanged:
                // 3 gives 3, and 0 gives 0.
                return this.Difficulty == 2 ? 1 : this.Difficulty;
            }
        }
        public int Difficulty {
            get {
                return this._difficulty;
            }
            set {
                this._difficulty = value;
            }
        }
        public string Id {
            get {
                return this._id;
            }
            set {
                this._id = value;
            }
        }
        public List<string> Next {
            get {
                return this._next;
            }
            set {
                this._next = value;
            }
        }
        public int BattlesLeft {
            get {
                return this._battlesLeft;
            }
            set {
                this._battlesLeft = value;
            }
        }
        public string Faction {
            get {
                return this._faction;
            }
            set {
                this._faction = value;
            }
        }
        /// <summary>
        /// Init never sets this, so it keeps whatever value was assigned from outside.
        /// </summary>
        public bool PathExists { get; set; }
        public List<Assets.Scripts.Raid.RaidPrize> Prizes {
            get {
                return this._prizes;
            }
            set {
                this._prizes = value;
            }
        }
        public string Name {
            get {
                return this._name;
            }
            set {
                this._name = value;
            }
        }

        /// <summary>
        /// Each GetField lambda runs only when its key is absent and writes the fallback, so a
        /// missing name reads as "Planet" and a missing difficulty as 0.
        /// </summary>
        public override Interfaces.IResponse Init(JSONObject json) {
            this.ResponseJson = json;
            json.GetField(ref this._rc, "rc", (s) => {
                this._rc = -1;
            });
            json.GetField(ref this._type, TYPE_KEY_TYPE, s => {
                this._type = null;
            });
            json.GetField(ref this._faction, TYPE_KEY_FACTION, s => {
                this._faction = null;
            });
            json.GetField(ref this._difficulty, TYPE_KEY_DIFFICULTY, s => {
                this._difficulty = 0;
            });
            json.GetField(ref this._battlesLeft, TYPE_KEY_BATTLES, s => {
                this._battlesLeft = 0;
            });
            json.GetField(ref this._name, TYPE_KEY_NAME, s => {
                this._name = "Planet";
            });
            json.GetField(ref this._id, TYPE_KEY_ID, s => {
                this._id = null;
            });
            // Clearing first lets a reused instance be filled again without keeping the ids from
            // the previous Init.
            this.Next.Clear();
            JSONObject jsonNextArray = json[TYPE_KEY_NEXT];
            for (int index = 0; index < jsonNextArray.Count; index++) {
                Next.Add(jsonNextArray[index].str);
            }
            
            Prizes.Clear();
            // The same local is reused here for the bonuses array.
            jsonNextArray = json[TYPE_KEY_BONUSES];

            for (int index = 0; index < jsonNextArray.Count; index++) {
                // The element's type string picks a registered prototype, and Create builds a new
                // prize from that element. The "as" cast yields null when the result is not a
                // RaidPrize, and that null is still added.
                this.Prizes.Add(Engine.SimpleSingleton<GlobalManager>.Instance.Requests[jsonNextArray[index][TYPE_KEY_TYPE].str].Create(jsonNextArray[index]) as Assets.Scripts.Raid.RaidPrize);
            }

            // A missing rewards field arrives as null, which the RewardCollection constructor
            // turns into all-zero amounts.
            this._rewards = new RewardCollection(json[TYPE_KEY_REWARDS]);
            this.InProgress = false;
            return this;
        }
        public override Interfaces.IResponse CreateInstance() {
            return new RaidSystem();
        }

        /// <summary>
        /// Left empty, so this response only carries data for other code to read.
        /// </summary>
        public override void Perfom() {
        }
    }
}
