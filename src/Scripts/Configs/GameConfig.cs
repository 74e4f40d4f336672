/*
 * Holds session-wide UI and gameplay flags in one shared instance: mostly switches that block
 * individual buttons, scrolling and panels, plus preview cards and a break type. The constructor
 * sets the defaults through Reset and subscribes to the Logout event, so the same reset runs
 * whenever a session ends. Callers read and set the flags directly. BlockObjects is the only flag
 * whose setter does more than store the value: it logs each change.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Events;
using Assets.Scripts.Log;
using UnityEngine;

namespace Assets.Scripts.Configs
{
    public class GameConfig : SimpleSingleton<GameConfig>
    {
        public GameConfig()
        {
            // Reset runs before the subscription, so the flags hold their defaults even if no
            // logout ever fires.
            Reset();

            // Each Logout event calls OnNewSession, which repeats Reset.
            Dependencies.GlobalRoot.Instance.EventsManager.Subscribe(
                EventTypes.Logout, OnNewSession);
        }

        /// <summary>
        /// Reset never touches this flag, so its value survives logouts.
        /// </summary>
        public bool TutorialNotActiveOverride
        {
            get;
            set;
        }

        public bool ActivateChooseHeroButton
        {
            get;
            set;
        }

        public bool BlockChooseHeroButton
        {
            get;
            set;
        }

        public bool BlockChangeCards
        {
            get;
            set;
        }

        public bool BlockBackButtonOnPackOpener
        {
            get;
            set;
        }

        public bool BlockEndSearch
        {
            get;
            set;
        }

        public bool BlockCloseOnPackOpener
        {
            get;
            set;
        }

        /// <summary>
        /// Backing field so the BlockObjects setter can log each assignment.
        /// </summary>
        private bool _blockObjects;

        public bool BlockObjects
        {
            get
            {
                return _blockObjects;
            }
            set
            {
                _blockObjects = value;
                // Logs on every assignment, including the one inside Reset, even when the value
                // does not change.
                ScLogger.I("block objects: " + _blockObjects, ScLogger.ModuleType.Unknown);
            }
        }

        public bool BlockDeckScroll
        {
            get;
            set;
        }

        public bool BlockDeckBuilderButton
        {
            get;
            set;
        }

        public bool BlockConfirmButton
        {
            get;
            set;
        }

        public bool BlockFusionCreateButton
        {
            get;
            set;
        }

        public bool EndTurn
        {
            get;
            set;
        }

        public bool BlockHeroAbility
        {
            get;
            set;
        }

        /// <summary>
        /// Null after Reset until a caller assigns a card.
        /// </summary>
        public GameCompositeCard PreviewCard
        {
            get;
            set;
        }

        /// <summary>
        /// Null after Reset until a caller assigns a unit.
        /// </summary>
        public GameCompositeCard PreviewUnit
        {
            get;
            set;
        }

        /// <summary>
        /// Null after Reset.
        /// </summary>
        public string BreakType
        {
            get;
            set;
        }

        public bool BlockEditButton
        {
            get;
            set;
        }

        public bool BlockDeleteButton
        {
            get;
            set;
        }

        public bool BlockFusionModeButton
        {
            get;
            set;
        }

        public bool BlockExitFromFusionMode
        {
            get;
            set;
        }

        public bool BlockBackDeckBuilderButton
        {
            get;
            set;
        }

        public bool BlockCreateDeckButton
        {
            get;
            set;
        }

        public bool BlockCardModulesToggle
        {
            get;
            set;
        }

        public bool BlockDeckBuilderFiltersPanelMovement
        {
            get;
            set;
        }

        public bool BlockStoreBuyButton
        {
            get;
            set;
        }

        public bool DispersionChosenCardLocked
        {
            get;
            set;
        }

        public bool BlockOpenProfileButton
        {
            get;
            set;
        }

        /// <summary>
        /// Returns every flag except TutorialNotActiveOverride to false, and clears PreviewCard,
        /// PreviewUnit and BreakType to null.
        /// </summary>
        public void Reset()
        {
            ActivateChooseHeroButton = false;
            BlockChooseHeroButton = false;
            BlockChangeCards = false;
            BlockBackButtonOnPackOpener = false;
            BlockEndSearch = false;
            BlockCloseOnPackOpener = false;
            // Assigned through the logging setter, so each reset writes one log line.
            BlockObjects = false;
            BlockDeckScroll = false;
            BlockDeckBuilderButton = false;
            BlockConfirmButton = false;
            BlockFusionCreateButton = false;
            EndTurn = false;
            BlockHeroAbility = false;
            PreviewCard = null;
            PreviewUnit = null;
            BreakType = null;
            BlockEditButton = false;
            BlockDeleteButton = false;
            BlockFusionModeButton = false;
            BlockExitFromFusionMode = false;
            BlockBackDeckBuilderButton = false;
            BlockCreateDeckButton = false;
            BlockCardModulesToggle = false;
            BlockDeckBuilderFiltersPanelMovement = false;
            BlockStoreBuyButton = false;
            DispersionChosenCardLocked = false;
            BlockOpenProfileButton = false;
        }

        /// <summary>
        /// The event payload is ignored; any Logout triggers a full reset.
        /// </summary>
        private void OnNewSession(CustomObject obj)
        {
            Reset();
        }
    }
}
