/*
 * A raid prize worth a number of scrap. Init reads the shared prize fields through the base and
 * then the count. Perfom adds that scrap as a bonus reward on the current map, and GetIntParam and
 * ToString expose the same count.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game;

namespace Assets.Scripts.Raid {
    public class ScrapRaidPrize : RaidPrize {
        private int _rc;
        private int _count;

        public ScrapRaidPrize() {
        }

        public override Game.Interfaces.IResponse Init(JSONObject json) {
            // The base Init runs first to fill the fields common to all prizes, and then the count
            // is added on top.
            base.Init(json);
            json.GetField(ref this._count, TYPE_KEY_COUNT, s => {
                this._count = 0;
            });
            return this;
        }

        public override Game.Interfaces.IResponse CreateInstance() {
            return new ScrapRaidPrize();
        }

        public override string ToString() {
            return _count + " scrap";
        }

        public override void Perfom() {
            if (SimpleSingleton<RaidManager>.Instance.Map != null) {
                // The count becomes scrap, with zero credits and zero fleets. A null card map
                // leaves the collection's empty dictionary in place: a count of 40 adds 40 scrap
                // and nothing else.
                SimpleSingleton<RaidManager>.Instance.Map.AddBonusReward(new RewardCollection(_count, 0, 0, null));
                SimpleSingleton<RaidManager>.Instance.Map = SimpleSingleton<RaidManager>.Instance.Map;
            }
        }

        public override string GetImageId() {
            return "intel_ico";
        }

        public override int GetIntParam() {
            return _count;
        }
    }
}
