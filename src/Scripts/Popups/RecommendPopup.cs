/*
 * Asks the player to recommend the game and opens the Steam feedback overlay if they agree. Like
 * RaidExplanationPopup, it keeps a lazily loaded, persisted "don't show again" flag and a session
 * flag as statics. Every close path except Later stores the flag as true, so only Later lets the
 * popup appear again. Each appearance increments the counter shared with RateMePopup, and each
 * button reports its choice with that count.
 */
using Assets.Scripts.Analytics;
using Assets.Scripts.Engine;
using Assets.Scripts.Serialization;

namespace Assets.Scripts.Popups
{
    using UnityEngine;
    using UnityEngine.UI;

    public class RecommendPopup : NoSingleton<RecommendPopup>, IClosablePopup
    {
        public const string DONT_SHOW_POPUP_KEY = "show_recommend_popup";
        /// <summary>
        /// This is the same key as RateMePopup's counter, so both popups add to one stored number.
        /// </summary>
        public const string RECOMMEND_APPEAR_TIMES_COUNT = "recommend_appear_times_count";

        private static bool _dontShowAgain;
        private static bool _dontShowAgainFlagLoaded;
        private int _timesCount;

        public static bool ShownThisSession { get; set; }
        public static bool DontShowAgain
        {
            get
            {
                if (!_dontShowAgainFlagLoaded)
                {	
                    _dontShowAgainFlagLoaded = true;
                    _dontShowAgain = CustomPlayerPrefs.HasKey(DONT_SHOW_POPUP_KEY) && CustomPlayerPrefs.GetInt(DONT_SHOW_POPUP_KEY, 0) == 1;
                }
                return _dontShowAgain;
            }
            private set
            {
                _dontShowAgain = value;
                CustomPlayerPrefs.SetInt(DONT_SHOW_POPUP_KEY, (!_dontShowAgain) ? 0 : 1);
                CustomPlayerPrefs.Save();
            }
        }



        /// <summary>
        /// The flag is saved before the object is destroyed, and the default of true suppresses
        /// future showings.
        /// </summary>
        public void Close(bool dontShowAgain = true)
        {
            DontShowAgain = dontShowAgain;

            DestroyImmediate(gameObject);
        }

        public void Awake()
        {
            base.Awake();

            ShownThisSession = true;

			_timesCount = CustomPlayerPrefs.GetInt(RECOMMEND_APPEAR_TIMES_COUNT, 0);
		    _timesCount++;

			CustomPlayerPrefs.SetInt(RECOMMEND_APPEAR_TIMES_COUNT, _timesCount);

			ConcreteAnalyticsEvents.DialogShowClient("recommend", _timesCount);
        }

        public void RecommendClick()
        {
            Close();

			ConcreteAnalyticsEvents.DialogClickClient("recommend", "yes", _timesCount);

            SimpleSingleton<SteamFeedback>.Instance.OpenFeedbackOverlay();
        }

        public void LaterClick()
        {
			ConcreteAnalyticsEvents.DialogClickClient("recommend", "later", _timesCount);
            Close(false);
        }

        public void CloseClick()
        {
			ConcreteAnalyticsEvents.DialogClickClient("recommend", "no", _timesCount);
			Close();
        }

        /// <summary>
        /// Treated the same as the close button, both in analytics and in the stored flag.
        /// </summary>
        public void CloseRequest()
        {
			ConcreteAnalyticsEvents.DialogClickClient("recommend", "no", _timesCount);
            Close();
        }
    }
}
