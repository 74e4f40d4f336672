/*
 * Handles the event that tells a mentor a trainee's training has ended. Init reads the type, the
 * trainee name and the rewards. Perfom treats any nonzero credits, scrap or boosters as success:
 * it plays the reward animations, adds the amounts to the user state and shows a completion popup
 * that opens the prizes popup on close. When all three amounts are zero, Perfom shows a failure
 * popup instead.
 */
namespace Assets.Scripts.Game.Data
{
    using Assets.Scripts.Engine;
    using Assets.Scripts.Game.Interfaces;
    using Assets.Scripts.Localization;
    using Assets.Scripts.Popups;

    public class ReferralTrainingEndForMentorEvent : BaseResponse
    {
        private RewardCollection _rewardsCollection;

        private string _traineeName;

        public override IResponse Init(JSONObject json)
        {
            json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);
            json.GetField(ref _traineeName, "trainee_name", s => _traineeName = string.Empty);
            _rewardsCollection = new RewardCollection(json[TYPE_KEY_REWARDS]);
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new ReferralTrainingEndForMentorEvent();
        }

        public override void Perfom()
        {
            var credits = _rewardsCollection.GetCreditsReward();
            var scrap = _rewardsCollection.GetScrapReward();
            var boosters = _rewardsCollection.GetBoostersReward();
            // For example, credits 0, scrap 0 and boosters 0 take the else branch, which leaves
            // the budgets untouched and uses the failure text.
            if (credits != 0 || scrap != 0 || boosters != 0)
            {
                _rewardsCollection.AddRewardsAnimations();
                var userState = (UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"];
                userState.SetMoneyBudget("credits", userState.GetMoneyBudget("credits") + credits);
                userState.SetMoneyBudget("scrap", userState.GetMoneyBudget("scrap") + scrap);
                userState.BoostersCount += boosters;
                var popup = PopupController.Instance.ShowInformationPopup(
                                string.Format(Strings.Instance.GetString("training_completed_for_mentor"), _traineeName));
                var informationPopup = popup.GetComponent<InformationPopup>();
                // The prizes popup is chained to the closing of the information popup rather than
                // shown at the same time.
                informationPopup.CloseAction += () => {PopupController.Instance.ShowPrizesPopup();};
            }
            else
            {
                PopupController.Instance.ShowInformationPopup(
                    string.Format(Strings.Instance.GetString("training_completed_for_mentor_fail"), _traineeName));
            }

            // The referral status is requested after both outcomes, so the referral data is
            // reloaded in either case.
            UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.GetReferralStatus();
        }
    }
}
