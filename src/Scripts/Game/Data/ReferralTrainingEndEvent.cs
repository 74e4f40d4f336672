/*
 * Handles the event that ends a trainee's training. Init reads the rewards, the type and the
 * mentor name, and marks a reward as pending. Outside the battle scene, Perfom applies the reward
 * at once. Inside it, Perfom leaves IsRewardExist set so that AddReward can be called later.
 * AddReward credits the user state, shows a completion popup that opens the prizes popup on close,
 * requests a fresh referral status and then clears the flag.
 */
namespace Assets.Scripts.Game.Data
{
    using Assets.Scripts.AssetManagement;
    using Assets.Scripts.Engine;
    using Assets.Scripts.Game.Interfaces;
    using Assets.Scripts.Localization;
    using Assets.Scripts.Popups;

    public class ReferralTrainingEndEvent : BaseResponse
    {
        private RewardCollection _rewardsCollection;

        private string _mentorName;

        public bool IsRewardExist { get; private set; }

        public override IResponse Init(JSONObject json)
        {
            _rewardsCollection = new RewardCollection(json[TYPE_KEY_REWARDS]);
            json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);
            json.GetField(ref _mentorName, "mentor_name", s => _mentorName = null);
            // Set on every Init so a freshly parsed event always counts as holding an unapplied
            // reward.
            IsRewardExist = true;
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new ReferralTrainingEndEvent();
        }

        public override void Perfom()
        {
            // The scene name "GameScene" marks a battle in progress, and the reward is deferred
            // there.
            var isInBattle = SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() == "GameScene";
            if (!isInBattle)
                AddReward();
        }

        public void AddReward()
        {
            var credits = _rewardsCollection.GetCreditsReward();
            var scrap = _rewardsCollection.GetScrapReward();
            var boosters = _rewardsCollection.GetBoostersReward();
            _rewardsCollection.AddRewardsAnimations();
            // The user state is fetched from the global request registry, and the budgets are
            // updated by reading the current value and adding the reward.
            var userState = (UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"];
            userState.SetMoneyBudget("credits", userState.GetMoneyBudget("credits") + credits);
            userState.SetMoneyBudget("scrap", userState.GetMoneyBudget("scrap") + scrap);
            userState.BoostersCount += boosters;

            string text;
            // An empty or null mentor name selects the novice text. Otherwise the mentor name is
            // formatted into the completion string.
            if (string.IsNullOrEmpty(_mentorName))
                text = Strings.Instance.GetString("training_completed_by_novice");
            else text = string.Format(Strings.Instance.GetString("training_completed"), _mentorName);
            var popup = PopupController.Instance.ShowInformationPopup(text);
            var informationPopup = popup.GetComponent<InformationPopup>();
            informationPopup.CloseAction += () => {PopupController.Instance.ShowPrizesPopup();};
            UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.GetReferralStatus();
            // AddReward does not check this flag itself. Clearing it is what tells callers the
            // reward has been applied.
            IsRewardExist = false;
        }
    }
}
