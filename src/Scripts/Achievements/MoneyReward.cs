/*
 * Grants credits as an achievement reward. Init reads the amount from the reward's JSON, AddReward
 * adds it to the credits budget of the cached user state and reports it to analytics, and the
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
    /// Reward that adds _count credits to the cached user state.
    /// </summary>
    public class MoneyReward : RewardResponse
    {
        private int _count;

        public MoneyReward() { }

        protected override void AddReward()
        {
            // Needs the "userstate" request cached as a UserState before any reward is granted.
            var userstate = GlobalManager.Instance.Requests["userstate"] as UserState;
            // Reads the current credits and writes back the sum. For example, 150 credits and a
            // count of 50 give 200.
            userstate.SetMoneyBudget(UserState.CREDITS_KEY, userstate.GetMoneyBudget(UserState.CREDITS_KEY) + _count);

            ConcreteAnalyticsEvents.Reward(ConcreteAnalyticsEvents.CURRENCY_REWARD, UserState.CREDITS_KEY, _count, ConcreteAnalyticsEvents.ACHIEVEMENTS_SOURCE);
        }

        public override string GetHumanReadableDescription()
        {
            return SimpleSingleton<Strings>.Instance.GetString("credits") + " (" + _count + ")";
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
