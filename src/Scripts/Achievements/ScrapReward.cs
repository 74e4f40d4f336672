/*
 * Grants scrap as an achievement reward. Init reads the amount from the reward's JSON, AddReward
 * adds it to the scrap budget of the cached user state and reports it to analytics, and the
 * description shows the localized name with the amount.
 */
using Assets.Scripts.Analytics;
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Localization;

namespace Assets.Scripts.Achievements
{
    /// <summary>
    /// Reward that adds _count scrap to the cached user state.
    /// </summary>
    public class ScrapReward : RewardResponse
    {
        private int _count;

        public ScrapReward() { }

        protected override void AddReward()
        {
            // Needs the "userstate" request cached as a UserState before any reward is granted.
            var userstate = GlobalManager.Instance.Requests["userstate"] as UserState;
            // Reads the current scrap and writes back the sum. For example, 30 scrap and a count
            // of 20 give 50.
            userstate.SetMoneyBudget(UserState.SCRAP_KEY, userstate.GetMoneyBudget(UserState.SCRAP_KEY) + _count);

            ConcreteAnalyticsEvents.Reward(ConcreteAnalyticsEvents.CURRENCY_REWARD, UserState.SCRAP_KEY, _count, ConcreteAnalyticsEvents.ACHIEVEMENTS_SOURCE);
        }

        public override string GetHumanReadableDescription()
        {
            return SimpleSingleton<Strings>.Instance.GetString("scrap") + " (" + _count + ")";
        }

        public override IResponse Init(JSONObject json)
        {
            base.Init(json);
            // The delegate passed to GetField sets _count to 0 if it is invoked.
            json.GetField(ref _count, TYPE_KEY_COUNT, delegate(string s) { _count = 0; });
            return this;
        }
    }
}
