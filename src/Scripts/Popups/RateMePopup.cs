/*
 * Asks the player for a star rating and reports it through the connection handler and analytics.
 * Each time the popup is created, Awake increments and reports an appear counter stored under the
 * same key that RecommendPopup uses. Applying sends the score. Only a full rating, equal to the
 * number of star images, also opens the platform review page.
 */
using Assets.Scripts.Analytics;
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Localization;
using Assets.Scripts.Platforms;
using Assets.Scripts.RestSupport;
using Assets.Scripts.RestSupport.Requests;
using Assets.Scripts.Serialization;

namespace Assets.Scripts.Popups
{
    using UnityEngine;
    using UnityEngine.UI;

    public class RateMePopup : MonoBehaviour
    {
        [SerializeField]
        private Button _okayButton;

        [SerializeField]
        private GameObject[] _starsImages;

		public const string RECOMMEND_APPEAR_TIMES_COUNT = "recommend_appear_times_count";

		/// <summary>
		/// Stays -1 until SelectStars is called.
		/// </summary>
		private int _currentNumber = -1;

	    private int _timesCount;

        [SerializeField]
        private Text			_rateMeText;

        void Start()
        {
            
        }

        public void Awake()
        {
			_timesCount = CustomPlayerPrefs.GetInt(RECOMMEND_APPEAR_TIMES_COUNT, 0);
			_timesCount++;

			CustomPlayerPrefs.SetInt(RECOMMEND_APPEAR_TIMES_COUNT, _timesCount);

			ConcreteAnalyticsEvents.DialogShowClient("rateus", _timesCount);
        }

		public void Close()
		{
            DestroyImmediate(gameObject);
		    UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.RateCancel();
            ConcreteAnalyticsEvents.RateusCancel();
		}

	    public void SelectStars(int number)
	    {
            // Stars below the chosen number are lit: with five images and number 3, indexes 0 to 2
            // are active and 3 and 4 are hidden.
            for (int i = 0; i < _starsImages.Length; i++)
            {
                _starsImages[i].SetActive(i < number);
            }
            _okayButton.gameObject.SetActive(true);
            _currentNumber = number;
	    }

	    public void ApplyRequest()
	    {
			DestroyImmediate(gameObject);
	        UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.RateScore(_currentNumber);

            if (_currentNumber == _starsImages.Length)
            {
                PlatformsConsts.OpenReview();
                UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.RateFeedback();
            }

            ConcreteAnalyticsEvents.RateUsScore("score", _currentNumber);
	    }
    }
}
