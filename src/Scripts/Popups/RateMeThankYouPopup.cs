/*
 * Thanks the player for a rating with text built from two localized strings around the platform
 * store name. It can open the store page, report feedback through the connection handler and
 * close.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Localization;
using Assets.Scripts.Platforms;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Popups
{
    public class RateMeThankYouPopup : MonoBehaviour
    {
        [SerializeField]
        private Text _rateMeText;

        private void Start()
        {
			_rateMeText.text= SimpleSingleton<Strings>.Instance.GetString("rateme_wind2_maintext_1") + PlatformsConsts.GetStoreName() +
			SimpleSingleton<Strings>.Instance.GetString("rateme_wind2_maintext_2");
        }

		public void Close()
		{
			DestroyImmediate(gameObject);
		}

        public void OpenStoreLink()
        {
			Application.OpenURL(PlatformsConsts.GetStoreLink());
            UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.RateFeedback();
            
			Close();
        }

    }
}
