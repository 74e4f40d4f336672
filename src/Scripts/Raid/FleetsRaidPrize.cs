/*
 * A fleets prize. Init reads the uid through the base class and then the count, falling back to
 * zero. Perfom puts the count in the third slot of a RewardCollection and adds it to the current
 * map's bonus reward.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Raid
{
    /// <summary>
    /// Extra fleets found on the raid map; the bonus reward adds them to the map's fleet count.
    /// </summary>
    public class FleetsRaidPrize : RaidPrize
    {
        private int _count;

        public override IResponse Init(JSONObject json)
        {
            base.Init(json);
            json.GetField(ref _count, TYPE_KEY_COUNT, s => _count = 0);
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new FleetsRaidPrize();
        }

        public override string ToString()
        {
            // A count of 3 gives "3 fleets".
            return _count + " fleets";
        }

        public override void Perfom()
        {
            // Without a current map the prize adds nothing. A zero count still adds a reward of no
            // fleets.
            if (SimpleSingleton<RaidManager>.Instance.Map != null)
            {
                SimpleSingleton<RaidManager>.Instance.Map.AddBonusReward(new RewardCollection(0, 0, _count, null));
                SimpleSingleton<RaidManager>.Instance.Map = SimpleSingleton<RaidManager>.Instance.Map;
            }
        }

        public override string GetImageId()
        {
            return "fleets_ico";
        }

        public override int GetIntParam()
        {
            return _count;
        }
    }
}
