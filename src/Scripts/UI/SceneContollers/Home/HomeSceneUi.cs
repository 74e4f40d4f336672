/*
 * Holds the serialized references to the home scene's buttons, containers and blocked-object
 * lists, and exposes them to the scene roots through properties. Only the two blocked arrays and
 * the update flag can be written. NeedToUpdateBlockedSelectables works as a one-shot signal:
 * setting it to true makes the next read return true and clear it, and
 * HomeSceneRoot.UpdateBlockedSelectables relies on that to apply each request once.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Missions;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.SceneContollers.Home
{
    public class HomeSceneUi : NoSingleton<HomeSceneUi>
    {
        [SerializeField] private WeeklyCardsUI _weeklyCardsUi;
        [SerializeField] private Button _raidButton;
        [SerializeField] private Button _playButton;
        [SerializeField] private Button _ratingButton;
        [SerializeField] private Button _loreButton;
        [SerializeField] private Button _gamesListButton;
        [SerializeField] private Button _shopButton;
        [SerializeField] private Button _decksButton;
        [SerializeField] private MissionContainer _missionContainer;
        [SerializeField] private NewsWindow _newsContainer;
        [SerializeField] private GameObject _gamesList;

        /// <summary>
        /// These are given to BlockedObjectsController at construction and can be replaced through
        /// the BlockedSelectables setter.
        /// </summary>
        [SerializeField] private Selectable[] _blockedSelectables;

        /// <summary>
        /// It is passed to the controller apart from the other blocked selectables and has no
        /// setter.
        /// </summary>
        [SerializeField] private Selectable _blockedDeckButtonSelectable;

        /// <summary>
        /// These are paired with _blockedSelectables whenever HomeSceneRoot sends updated lists to
        /// the controller.
        /// </summary>
        [SerializeField] private GameObject[] _blockedObjects;

        private bool _needToUpdateBlockedSelectables;

        public WeeklyCardsUI WeeklyCardsUI
        {
            get { return _weeklyCardsUi; }
        }

        public Button RaidButton
        {
            get { return _raidButton; }
        }

        public Button PlayButton
        {
            get { return _playButton; }
        }

        public Button RatingButton
        {
            get { return _ratingButton; }
        }

        public Button OpenLoreButton
        {
            get { return _loreButton; }
        }

        public Button GamesListButton
        {
            get { return _gamesListButton; }
        }

        public Button ShopButton
        {
            get { return _shopButton; }
        }

        public Button DecksButton
        {
            get { return _decksButton; }
        }

        public MissionContainer MissionContainer
        {
            get { return _missionContainer; }
        }

        public NewsWindow NewsContainer
        {
            get { return _newsContainer; }
        }

        public GameObject GamesList
        {
            get { return _gamesList; }
        }

        public Selectable[] BlockedSelectables
        {
            get { return _blockedSelectables; }
            set { _blockedSelectables = value; }
        }

        public Selectable BlockedDeckButtonSelectable
        {
            get { return _blockedDeckButtonSelectable; }
        }

        public GameObject[] BlockedObjects
        {
            get { return _blockedObjects; }
            set { _blockedObjects = value; }
        }

        public bool NeedToUpdateBlockedSelectables
        {
            // A read returns the current value and resets it to false, so a second read right
            // after a true one returns false.
            get
            {
                var ret = _needToUpdateBlockedSelectables;
                _needToUpdateBlockedSelectables = false;
                return ret;
            }
            set { _needToUpdateBlockedSelectables = value; }
        }

        /// <summary>
        /// This only changes whether the lore button can be clicked; the button stays visible
        /// either way.
        /// </summary>
        public void SetOpenLoreButtonActive(bool active)
        {
            OpenLoreButton.interactable = active;
        }
    }
}
