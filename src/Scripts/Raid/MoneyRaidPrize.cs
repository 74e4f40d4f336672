/*
 * A credits prize, read and performed like the fleets prize, except that the count goes into the
 * second slot of RewardCollection.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Raid
{
    /// <summary>
    /// Credits found on the raid map, added to the map's bonus reward.
    /// </summary>
    public class MoneyRaidPrize : RaidPrize
    {
        private int _count;

        public override IResponse Init(JSONObject json)
        {
            base.Init(json);
            // A missing count falls back to zero credits, not to one as for card copies.
            json.GetField(ref _count, TYPE_KEY_COUNT, s => _count = 0);
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new MoneyRaidPrize();
        }

        public override string ToString()
        {
            // A count of 500 gives "500 credits".
            return _count + " credits";
        }

        public override void Perfom()
        {
            // Without a current map nothing is added. A zero count still adds a reward of no
            // credits.
            if (SimpleSingleton<RaidManager>.Instance.Map != null)
            {
                SimpleSingleton<RaidManager>.Instance.Map.AddBonusReward(new RewardCollection(0, _count, 0, null));
                SimpleSingleton<RaidManager>.Instance.Map = SimpleSingleton<RaidManager>.Instance.Map;
            }
        }

        public override string GetImageId()
        {
            return "credits_ico";
        }

        public override int GetIntParam()
        {
            return _count;
        }
    }
}
