/*
 * Popup confirming that a referral code was accepted. On Start it reads the cached referral-code
 * response and the global referral parameters from GlobalManager.Requests, builds a localized
 * description, and appends one line for each trainee reward that is not zero. The OK button and a
 * close request both destroy the popup and then run the optional callback set by SetOnCloseAction.
 */
using System;
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data.Referals;
using Assets.Scripts.Localization;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.Popups
{
    public class MentorshipConfirmedPopup : MonoBehaviour, IClosablePopup
	{
        [SerializeField]
        private TextMeshProUGUI _text;

        private Action _onCloseAction;

        private void Start()
        {
            // Start needs both entries to be present in the requests cache with these types, or
            // the lookup or cast fails.
            var useCodeResponce = (Game.Data.UseReferalCodeEvent)SimpleSingleton<GlobalManager>.Instance.Requests["out.usereferralcode"];
            string mentorName = useCodeResponce.Referal.MentorName;

            var globalParams = (Game.Data.ReferralGlobalParams)SimpleSingleton<GlobalManager>.Instance.Requests["out.referralparams"];
            int level = globalParams.TargetLevel;
            int timeInDays = ReferralsConsts.SecondsToDays(globalParams.TrainingTime);
            int scrap = globalParams.TraineeRewardsScrap;
            int boosters = globalParams.TraineeRewardsBoosters;
            int credits = globalParams.TraineeRewardsCredits;

            // The localized template takes {0} mentor name, {1} target level and {2} training
            // days; TrainingTime is in seconds and is converted with SecondsToDays.
            string text = string.Format(SimpleSingleton<Strings>.Instance.GetString("mentorship_confirmed_description"), mentorName, level, timeInDays);

            // A reward of zero adds no line; e.g. scrap 0, boosters 3, credits 0 appends only "-
            // <boosters>: 3".
            if (scrap != 0)
                text += "\n- " + SimpleSingleton<Strings>.Instance.GetString("scrap") + " " + scrap;

            if (boosters != 0)
                text += "\n- " + SimpleSingleton<Strings>.Instance.GetString("boosters") + ": " + boosters;

            if (credits != 0)
                text += "\n- " + SimpleSingleton<Strings>.Instance.GetString("credits") + ": " + credits;

            _text.text = text;
        }

        public void SetOnCloseAction(Action onClose)
	    {
	        _onCloseAction = onClose;
	    }

        public void CloseRequest()
        {
            ClosePopup();
        }

        private void ClosePopup()
        {
            DestroyImmediate(gameObject);

            // The callback runs after DestroyImmediate, so it can't find this popup still in the
            // scene.
            if (_onCloseAction != null)
	            _onCloseAction();
        }

        public void OnOkButtonClicked()
        {
            ClosePopup();
        }
    }
}
