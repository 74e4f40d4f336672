/*
 * Server notice that an achievement was unlocked, carrying a parametrized name and a list of
 * rewards. Init builds each reward by looking up the response registered under the reward's type
 * and creating an instance from that entry. Perfom applies every reward and builds a localized
 * summary of all of them. On small screens, when there are rewards and the achievements handler
 * asks for a popup, it queues an information popup whose show condition accepts only the home and
 * mode selection scenes.
 */
using Assets.Scripts.AssetManagement;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Localization;
using Assets.Scripts.Achievements;
using Assets.Scripts.Engine;
using Assets.Scripts.Popups;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Game;

namespace Assets.Scripts.Game.Friends
{
    public class AchievementCall : BaseResponse
    {
        private ParametrizedString _name;
        private List<RewardResponse> _rewards = new List<RewardResponse>();

		public AchievementCall () { }

        public override IResponse Init(JSONObject json)
        {
            base.Init(json);
            ResponseJson = json;
            // The name keeps its parameters so it can be rendered later as text in the popup
            // title.
            _name = new ParametrizedString(json[TYPE_KEY_NAME], json[TYPE_KEY_PARAMS], false);
			json.GetField( ref _type, TYPE_KEY_TYPE, delegate(string s) {_type = null;});
            var rewards = json[TYPE_KEY_REWARDS];
            for (var i = 0; i < rewards.Count; i++)
            {
                // The reward's own type string selects the registered response, whose Create
                // builds a new reward from this entry.
                _rewards.Add(GlobalManager.Instance.Requests[rewards[i][TYPE_KEY_TYPE].str].Create(rewards[i]) as RewardResponse);
            }
            return this;
        }

		public override IResponse CreateInstance ()
		{
			return new AchievementCall();
		}

        public override void Perfom()
        {
            string header = LocalizationHelper.GetString("achievement_unlocked", global::Assets.Scripts.Engine.CaseTranslator.Case.AsIs);
            string rewardsText = LocalizationHelper.GetString("your_reward", global::Assets.Scripts.Engine.CaseTranslator.Case.MakeFirstLetterUpper) + ": ";
            // Descriptions are joined with commas and the last one ends with a period. For
            // example, two rewards give "Your reward: Boosters (3), Card X."
            for (int i = 0; i < _rewards.Count; i++)
            {
                rewardsText += _rewards[i].GetHumanReadableDescription();
                if (i < _rewards.Count - 1)
                { 
                    rewardsText += ", ";
                }
                else
                {
                    rewardsText += ".";
                }
                // Each reward is applied as it is described, whether or not a popup is shown
                // later.
                _rewards[i].Perfom();
            }
            // Only small-screen layouts show the popup; on other layouts the rewards are applied
            // without any notice here.
            if (Versions.IsSmallScreen)
            {
                if (_rewards.Count > 0)
                {
                    // The Google Play handler returns false here, so this popup appears only with
                    // handlers that ask for it.
                    if (MobileAchievementsManager.NeedToShowPopupOnRewards)
                    {
                        SimpleSingleton<PopupController>.Instance.AddPopupToQueue("InformationWithTitle",
                                                            true, popup =>
                                                        {
                                                            // This setup callback fills the popup's title with
                                                            // the header and the achievement name, and its
                                                            // content with the reward summary.
                                                            var infoPopup = popup.GetComponent<InformationWithTitlePopup>();
                                                            infoPopup.SetTitleText(header + " - " + _name);
                                                            infoPopup.SetContentText(rewardsText);
                                                        },
                                                        () =>
                                                        {
                                                            // Passed to the queue as a condition that is true
                                                            // only while the loaded scene is HomeScene or
                                                            // ModeSelectionScene.
                                                            var loadedSceneName = SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName();
                                                            return  loadedSceneName == "HomeScene" ||
                                                                    loadedSceneName == "ModeSelectionScene";
                                                        });
                    }
                }
            }
        }
    }
}
