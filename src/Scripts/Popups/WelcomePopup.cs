/*
 * Startup popup that closes in two steps. The first close request swaps the first text for the
 * second, and the next one saves the "don't show again" toggle and destroys the popup. The choice
 * is kept in CustomPlayerPrefs and read lazily once per run. ShownThisSession is set whenever an
 * instance wakes.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Serialization;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Popups
{
    /// <summary>
    /// Стартовое окно. Показывается при запуске игры.
    /// </summary>
    public class WelcomePopup : NoSingleton<WelcomePopup>, IClosablePopup
    {
        public Toggle DontShowAgainToggle;
        private static bool _dontShowAgain;
        private static bool _dontShowAgainFlagLoaded;

        public const string DONT_SHOW_WELCOME_POPUP_KEY = "show_welcome_popup";

        public static bool ShownThisSession
        {
            get; set;
        }

        private const bool SHOW_SECOND_TEXT = true;

        /// <summary>
        /// Loaded from prefs only on the first read. A missing key reads as false, and only a
        /// stored 1 reads as true. The private setter writes 1 or 0 and saves at once.
        /// </summary>
        public static bool DontShowAgain
        {
            get
            {
                if (!_dontShowAgainFlagLoaded)
                {
                    _dontShowAgainFlagLoaded = true;
                    _dontShowAgain = CustomPlayerPrefs.HasKey(DONT_SHOW_WELCOME_POPUP_KEY) &&
                                     CustomPlayerPrefs.GetInt(DONT_SHOW_WELCOME_POPUP_KEY) == 1;
                }

                return _dontShowAgain;
            }
            private set
            {
                _dontShowAgain = value;
                CustomPlayerPrefs.SetInt(DONT_SHOW_WELCOME_POPUP_KEY, _dontShowAgain ? 1 : 0);
                CustomPlayerPrefs.Save();
            }
        }

        public Text FirstText;
        public Text SecondText;
        /// <summary>
        /// Starts false because SHOW_SECOND_TEXT is true, so Close must be called twice before the
        /// popup is destroyed.
        /// </summary>
        private bool _isSecondText = !SHOW_SECOND_TEXT;

        public void Close()
        {
            // Закрываем диалог в случае если он уже показал обе части текста:
            if (_isSecondText)
            {
                DontShowAgain = DontShowAgainToggle.isOn;
                DestroyImmediate(gameObject);
            }
            else
            {
                _isSecondText = true;
                // If either text is unassigned the swap is skipped, but the next close still
                // destroys the popup.
                if (FirstText != null && SecondText != null)
                {
                    FirstText.gameObject.SetActive(false);
                    SecondText.gameObject.SetActive(true);
                }
            }
        }

        public void Awake()
        {
            base.Awake();
            ShownThisSession = true;
        }

        public void CloseClick()
        {
            Close();
        }

        public void CloseRequest()
        {
            Close();
        }

        public void Update()
        {
            // A press outside the popup bounds takes the same two-step Close path.
            PopupUpdater.CheckPressOutOfBounds(Close);
        }
    }
}
