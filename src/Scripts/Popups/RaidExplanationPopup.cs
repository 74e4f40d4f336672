/*
 * Keeps the raid explanation's persisted "don't show again" choice and a per-session shown flag as
 * statics, so other code can check them without an instance. The stored flag is read from
 * CustomPlayerPrefs once, on first access, and each assignment writes and saves it. Closing the
 * popup by any route saves the toggle's state.
 */
using Assets.Scripts.Serialization;

namespace Assets.Scripts.Popups
{
    using Engine;
    using UnityEngine;
    using UnityEngine.UI;

    public class RaidExplanationPopup : NoSingleton<RaidExplanationPopup>, IClosablePopup
    {
        private const string DONT_SHOW_POPUP_KEY = "show_raid_explanation_popup";

        public Toggle DontShowAgainToggle;

        private static bool _dontShowAgain;
        private static bool _dontShowAgainFlagLoaded;

        public static bool ShownThisSession { get; set; }
        public static bool DontShowAgain
        {
            get
            {
                if (!_dontShowAgainFlagLoaded)
                {	
                    _dontShowAgainFlagLoaded = true;
                    // A missing key, or any stored value other than 1, reads as false.
                    _dontShowAgain = CustomPlayerPrefs.HasKey(DONT_SHOW_POPUP_KEY) && CustomPlayerPrefs.GetInt(DONT_SHOW_POPUP_KEY, 0) == 1;
                }
                return _dontShowAgain;
            }
            set
            {
                _dontShowAgain = value;
                CustomPlayerPrefs.SetInt(DONT_SHOW_POPUP_KEY, (!_dontShowAgain) ? 0 : 1);
				CustomPlayerPrefs.Save();
            }
        }

		public void Close()
		{
			DontShowAgain = DontShowAgainToggle.isOn;

			DestroyImmediate(gameObject);
		}

        public void CloseClick()
        { Close(); }

		public void Awake()
        {
            base.Awake();

            ShownThisSession = true;
        }

        public void CloseRequest()
        {
            Close();
        }

		public void Update()
		{
			PopupUpdater.CheckPressOutOfBounds(Close);
		}

	}
}
