/*
 * Stores the highest current season seen when the season-finish popup opens, and offers buttons to
 * open the change log or close the popup. Awake sets a static session flag and passes the current
 * season to MaxSeason, which persists it through CustomPlayerPrefs.
 */
namespace Assets.Scripts.Popups
{
    using Assets.Scripts.Engine;
    using Assets.Scripts.Game;
    using Assets.Scripts.Game.Data;
    using Assets.Scripts.Serialization;

    using UnityEngine;

    public class SeasonFinishPopup: MonoBehaviour
    {
        public const string FINISH_SEASON_SHOWED_POPUP_KEY = "finish_season_showed";

        private static bool _dontShowAgainFlagLoaded;
        private static int _maxSeason;

        public static bool ShownThisSession { get; set; }

        private void Awake()
        {
            ShownThisSession = true;
            UserState gameState = (UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"];
            MaxSeason = gameState.CurrentSeason;
        }

        /// <summary>
        /// The getter loads from CustomPlayerPrefs on first read only; the setter keeps the larger
        /// of the new and cached values and saves on every write, e.g. cached 5 and set 4 stays 5.
        /// </summary>
        public static int MaxSeason
        {
            get
            {
                if (!_dontShowAgainFlagLoaded)
                {
                    _dontShowAgainFlagLoaded = true;
                    _maxSeason = CustomPlayerPrefs.GetInt(FINISH_SEASON_SHOWED_POPUP_KEY, 0);
                }
                return _maxSeason;
            }
            private set
            {
                _maxSeason = Mathf.Max(value, _maxSeason);
                CustomPlayerPrefs.SetInt(FINISH_SEASON_SHOWED_POPUP_KEY, _maxSeason);
                CustomPlayerPrefs.Save();
            }
        }

        public void ChangeLogClick()
        {
            SimpleSingleton<PopupController>.Instance.ShowChangeLogPopup();
        }

        public void CloseClick()
        {
            InternalClose();
        }

        public void InternalClose()
        {
            DestroyImmediate(this.gameObject);
        }
    }
}
