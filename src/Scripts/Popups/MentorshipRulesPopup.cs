/*
 * Popup that fills its text once in Awake from the localized rules template and the cached
 * referral parameters, and destroys itself on OK or a close request.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data.Referals;
using Assets.Scripts.Localization;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.Popups
{
	public class MentorshipRulesPopup : MonoBehaviour, IClosablePopup
	{
        [SerializeField]
        private TextMeshProUGUI _text;

		private void Awake()
		{
			var globalParams = (Game.Data.ReferralGlobalParams)SimpleSingleton<GlobalManager>.Instance.Requests["out.referralparams"];

			string text = SimpleSingleton<Strings>.Instance.GetString("mentorship_rules_description");
			// The argument order is {0} training days, converted from TrainingTime seconds, then
			// {1} target level, which is the reverse of the order in the confirmed popup.
			_text.text = string.Format(text, ReferralsConsts.SecondsToDays(globalParams.TrainingTime), globalParams.TargetLevel);
		}

	    public void CloseRequest()
	    {
	        ClosePopup();
	    }

        private void ClosePopup()
        {
            DestroyImmediate(gameObject);
        }

        public void OnOkButtonClicked()
        {
            ClosePopup();
        }
    }
}
