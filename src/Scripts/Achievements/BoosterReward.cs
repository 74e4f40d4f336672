/*
 * Reward that adds a parsed booster count to the shared user state and logs an analytics reward
 * event. Its description is the localized booster name followed by the count, for example
 * "Boosters (3)".
 */
using Assets.Scripts.Analytics;
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Localization;

namespace Assets.Scripts.Achievements
{
    public class BoosterReward : RewardResponse
    {
        public BoosterReward() {}
        private int _count;

        protected override void AddReward()
        {
            var userstate = GlobalManager.Instance.Requests["userstate"] as UserState;
            userstate.BoostersCount += _count;

            ConcreteAnalyticsEvents.Reward(ConcreteAnalyticsEvents.CURRENCY_REWARD, "boosters", _count, ConcreteAnalyticsEvents.ACHIEVEMENTS_SOURCE);
        }
        public override string GetHumanReadableDescription()
        {
            return SimpleSingleton<Strings>.Instance.GetString("boosters") + " (" + _count + ")";
        }

        public override IResponse Init(JSONObject json)
        {
            base.Init(json);
            // A missing count field resets to 0, so such a reward adds no boosters but is still
            // logged.
            json.GetField(ref _count, TYPE_KEY_COUNT, delegate(string s) { _count = 0; });
            return this;
        }
    }
}
