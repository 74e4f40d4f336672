/*
 * Queues the "StartPack" popup and fills the user-state modification storage with a configurable
 * set of rewards, reading catalogue data from JSON files on disk. Awake collapses the serialized
 * card and module id arrays into count dictionaries. Start then loads the catalogues through
 * StarterPackTesterUtils before calling ShowPopup. That order matters, because ShowPopup resolves
 * the ids against whatever the global catalogue objects hold at that moment.
 */
namespace Assets.Scripts.Popups.Store
{
    using System;
    using System.Collections.Generic;
    using Assets.Scripts.Engine;
    using Assets.Scripts.Game;
    using Assets.Scripts.Game.Data;
    using Assets.Scripts.Game.UserStateModification;
    using Assets.Scripts.Steam;
    using UnityEngine;

    public class StarterPackPopupTester : MonoBehaviour
    {
        #region test_states
        [SerializeField]
        private string _dlcName = "captain";
        [SerializeField]
        private int _boosters = 3;
        [SerializeField]
        private int _scrap = 10;
        [SerializeField]
        private int _heroesLevel = 20;
        [SerializeField]
        private int _raidTickets = 3;
        [SerializeField]
        [Header("example: battle_hardened")]
        private string[] _shirts = new string[] { "battle_hardened" };
        [Header("example: annu_u_DraugesCohort")]
        [SerializeField]
        private string[] _cardsList = new string[] { "annu_u_DraugesCohort" };
        /// <summary>
        /// Maps a card id to its number of copies. Awake builds it from _cardsList, so a repeated
        /// id yields a count above one.
        /// </summary>
        private Dictionary<string, int> _cards = new Dictionary<string, int>();
        [SerializeField]
        [Header("example: cons_mod_givesubvertedmerc ")]
        private string[] _modulesList = new string[] { "cons_mod_givesubvertedmerc" };
        /// <summary>
        /// Maps a module id to its count and is built from _modulesList in the same way as _cards.
        /// </summary>
        private Dictionary<string, int> _modules = new Dictionary<string, int>();
        #endregion

        private void Awake () {
            // Example: _cardsList {"a", "a", "b"} becomes {a: 2, b: 1}.
            foreach (var card in _cardsList) {
                if (_cards.ContainsKey(card))
                {
                    _cards[card]++;
                } 
                else 
                {
                    _cards[card] = 1;
                }
            }
            foreach (var module in _modulesList) {
                if (_modules.ContainsKey(module))
                {
                    _modules[module]++;
                } 
                else 
                {
                    _modules[module] = 1;
                }
            }
        }

        private void Start () {

            // Loading has to come before ShowPopup so the lookups there can see the file data. If
            // a file is missing, the catalogue it feeds keeps its previous content.
            var stpUtils = new StarterPackTesterUtils();
            stpUtils.GetAllCards();
            
            ShowPopup();
        }

        private void ShowPopup()
        {
            // Both catalogues are fetched once, before queueing, and are the same objects
            // GetAllCards has just initialised.
            var allCards = (AvailableCards)SimpleSingleton<GlobalManager>.Instance.Requests["out.availablecards"];
            var allModules = (AvailableHeroSkills)SimpleSingleton<GlobalManager>.Instance.Requests["out.availableheroskills"];

            // The rewards are queued inside the popup callback, and GetLast is used to reach the
            // popup instance and its StartPackBoughtPopup component.
            SimpleSingleton<PopupController>.Instance.AddPopupToQueue("StartPack", false, delegate(GameObject popUpGameObject) {
                var currentPopup = SimpleSingleton<PopupController>.Instance.GetLast();
                var boughtPopup = currentPopup.GetComponent<StartPackBoughtPopup>();

                boughtPopup.Init(null);

                // The DLC reward item is always queued. The counted items below are queued only
                // when their value is positive, so setting a value to zero or less leaves that
                // reward out.
                UnitySingleton<UserStateModificationItemsStorage>.Instance.AddItem(new DLCRewardsModificationItem(_dlcName));
                if (_boosters > 0) {
                    UnitySingleton<UserStateModificationItemsStorage>.Instance.AddItem(new BoostersModificationItem(_boosters));
                }
                foreach (var cardToUpdate in _cards) {
                    // Ids that are not in the card catalogue are skipped without any message.
                    var updatingCard = allCards.FindCardById(cardToUpdate.Key);
                    if (updatingCard != null) {
                        UnitySingleton<UserStateModificationItemsStorage>.Instance.AddItem(new NewCardModificationItem(updatingCard, cardToUpdate.Value));
                    }
                }
                foreach (var moduleToUpdate in _modules) {
                    // Modules are looked up in the hero-skill catalogue but queued as
                    // NewCardModificationItem, each with its counted number of copies.
                    var updatingCard = allModules.FindSkillById(moduleToUpdate.Key);
                    if (updatingCard != null) {
                        UnitySingleton<UserStateModificationItemsStorage>.Instance.AddItem(new NewCardModificationItem(updatingCard, moduleToUpdate.Value));
                    }
                }
                foreach (var shirt in _shirts) {
                    // The flag is true for every shirt whose name differs from _dlcName. With the
                    // defaults, "battle_hardened" is compared with "captain", so it is true.
                    UnitySingleton<UserStateModificationItemsStorage>.Instance.AddItem(new NewShirtModificationItem(shirt, shirt != _dlcName));
                }
                if (_scrap > 0) {
                    UnitySingleton<UserStateModificationItemsStorage>.Instance.AddItem(new ScrapModificationItem(_scrap));
                }
                if (_heroesLevel > 0) {
                    UnitySingleton<UserStateModificationItemsStorage>.Instance.AddItem(new CommandersLevelUpModificationItem(_heroesLevel));
                }
                if (_raidTickets > 0) {
                    UnitySingleton<UserStateModificationItemsStorage>.Instance.AddItem(new RaidPassModificationItem(_raidTickets));
                }
            }, delegate {
                return true;
            }, string.Empty);
        }
    }

    /// <summary>
    /// Loads four catalogues from JSON files in a DLCTester folder under Application.dataPath.
    /// </summary>
    public class StarterPackTesterUtils
    {
        /// <summary>
        /// All four paths are built when the object is created, from the current
        /// Application.dataPath.
        /// </summary>
        private string CardsFileName = Application.dataPath + "/DLCTester/cards.json";
        private string ShirtsFileName = Application.dataPath + "/DLCTester/shirts.json";
        private string SkillsFileName = Application.dataPath + "/DLCTester/skills.json";
        private string ModulesFileName = Application.dataPath + "/DLCTester/modules.json";

        /// <summary>
        /// Each file is handled on its own. A read failure is swallowed and leaves the string
        /// empty, and an empty string skips Init, so that catalogue keeps its earlier content.
        /// Despite the name, this loads cards, shirts, skills and modules.
        /// </summary>
        public void GetAllCards() {
            var cardsString = string.Empty;
            try
            {
                cardsString =
                    System.IO.File.ReadAllText(CardsFileName);
            }
            catch (Exception)
            {
            }

            if (!string.IsNullOrEmpty(cardsString))
            {
                ((AvailableCards)SimpleSingleton<GlobalManager>.Instance.Requests["out.availablecards"]).Init(
                    JSONObject.Create(cardsString));
            }

            var shirtsString = string.Empty;
            try
            {
                shirtsString =
                    System.IO.File.ReadAllText(ShirtsFileName);
            }
            catch (Exception)
            {
            }

            if (!string.IsNullOrEmpty(shirtsString))
            {
                ((AvailableShirts)SimpleSingleton<GlobalManager>.Instance.Requests["out.availableshirts"]).Init(
                    new JSONObject(shirtsString));
            }

            var skillsString = string.Empty;
            try
            {
                skillsString =
                    System.IO.File.ReadAllText(SkillsFileName);
            }
            catch (Exception)
            {
            }

            if (!string.IsNullOrEmpty(skillsString))
            {
                ((AvailableSkills)SimpleSingleton<GlobalManager>.Instance.Requests["out.availableskills"]).Init(
                    new JSONObject(skillsString));
            }

            var modulesString = string.Empty;
            try
            {
                modulesString =
                    System.IO.File.ReadAllText(ModulesFileName);
            }
            catch (Exception)
            {
            }

            if (!string.IsNullOrEmpty(modulesString))
            {
                ((AvailableHeroSkills)SimpleSingleton<GlobalManager>.Instance.Requests["out.availableheroskills"]).Init(
                    new JSONObject(modulesString));
            }
        }
    }
}
