/*
 * Runs the deck-building screen: it keeps the deck being edited in a shared container and redraws
 * the card list, module slots, hero art and counters whenever that deck changes. Init has to run
 * first, because it stores the container that CurrentDeck reads and routes the name field and the
 * revert button through the actions binder. Each edit (adding or removing cards or modules,
 * switching hero, reverting) first changes CurrentDeck and then calls LoadDeck, which pushes the
 * deck into the views and refreshes the card field's locks. The counters are recomputed every
 * frame in Update, not on each change.
 */
using System;
using System.Linq;
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.UI.BlackMarket;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Core.UiInfluence;
using CodeStage.AntiCheat.ObscuredTypes;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Assets.Scripts.UI.SceneContollers.DeckBuilder {
    public class DeckEditor : MonoBehaviour {
        [SerializeField]
        private DeckCardsView _deckCardsView;

        /// <summary>
        /// Module slots. LoadDeck resets all of them, then fills slot i from the deck's i-th
        /// module, so slots past the module count stay empty.
        /// </summary>
        [SerializeField]
        private GameAbility[] _deckModules;

        [SerializeField]
        private Image _faction;

        [SerializeField]
        private Text _commanderName;

        [SerializeField]
        private Text _factionName;

        [SerializeField]
        private Image _deckImage;

        [SerializeField]
        private Button _deckButton;

        [SerializeField]
        private InputField _inputDeckName;

        [SerializeField]
        private GameObject _manaCurve;

        [SerializeField]
        private GameObject _node;

        [SerializeField]
        private Button _revertDeckButton;

        [SerializeField]
        private Text _cardsCounter;

        [SerializeField]
        private Text _unitCounter;

        [SerializeField]
        private Text _tacticCounter;

        [SerializeField]
        private Image _heroIcon;

        [SerializeField]
        private Toggle _infoToggle;

        /// <summary>
        /// Set through the callback that Init hands to DeckCardsView and read through
        /// IsDeckScrolling.
        /// </summary>
        private bool _isDeckScrolling;
        /// <summary>
        /// CurrentDeck reads and writes through this container, so any other holder of the same
        /// container sees a deck that is replaced here.
        /// </summary>
        private ISingleElementContainer<Deck> _deckContainer;
        private FactionFilter _factionFilter;
        private ICardField _cardField;
        private IUserActionsBinder _userActionsBinder;

        public DeckCardsView DeckCardsView { get { return _deckCardsView; } }
        public GameAbility[] DeckModules { get { return _deckModules; } }
        public GameObject ManaCurve { get { return _manaCurve; } }

        public Transform CardsCounterTransform {
            get { return _cardsCounter.transform; }
        }

        public Transform UnitCounterTransform {
            get { return _unitCounter.transform; }
        }

        public Toggle DeckInfoToggle {
            get { return _infoToggle; }
        }

        public bool IsDeckScrolling { get { return _isDeckScrolling; } }

        public Transform TacticCounterTransform {
            get { return _tacticCounter.transform; }
        }

        public Deck CurrentDeck {
            get { return _deckContainer.Value; }
            set { _deckContainer.Value = value; }
        }

        /// <summary>
        /// Replaces any earlier listeners on the name field and the revert button, so calling Init
        /// again does not stack handlers.
        /// </summary>
        public void Init(UserActionsBinder actionsBinder, ISingleElementContainer<Deck> deckContainer, FactionFilter factionFilter, ICardField cardField) {
            _deckContainer = deckContainer;
            _factionFilter = factionFilter;
            _cardField = cardField;
            _deckCardsView.Init(actionsBinder, OnScrollDeck);
            _userActionsBinder = actionsBinder;
            actionsBinder.OverrideUiInfluenceListener(new InputFieldEndEdit(_inputDeckName), RenameDeck);
            actionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(_revertDeckButton), RevertDeck);
        }

        /// <summary>
        /// Does nothing when there is no committed copy. Otherwise it strips unavailable cards from
        /// that copy and loads it with reloadPage set, so the card field redraws its current page.
        /// Commit is then called on the loaded deck, which has become CurrentDeck.
        /// </summary>
        private void RevertDeck() {
            if (CurrentDeck.GetCommitedDeck() != null) {
                Deck commitedDeck = CurrentDeck.GetCommitedDeck();
                commitedDeck.RemoveUnavailableCards();
                LoadDeck(commitedDeck, LoadDeckBehaviour.ScrollToStart, true);
                CurrentDeck.Commit();
            }
        }

        private void Update() {
            UpdateDeckCounters();
        }

        /// <summary>
        /// Tactic and unit counters are optional and are skipped when absent. The total counter is
        /// coloured against the config limits: with a minimum of 30 and a maximum of 40, 29 cards
        /// shows red, 30–39 shows yellow, and 40 or more shows green.
        /// </summary>
        private void UpdateDeckCounters() {
            if (_tacticCounter != null && CurrentDeck != null) {
                _tacticCounter.text = String.Empty + CurrentDeck.TacticsCount;
            }
            if (_unitCounter != null && CurrentDeck != null) {
                _unitCounter.text = String.Empty + CurrentDeck.MinionsCount;
            }
            if (CurrentDeck != null) {
                int count = CurrentDeck.Count();
                _cardsCounter.text = count + "/" + Config.Instance.MaxCardsInDeckCount;
                if (count < Config.Instance.MinCardsInDeckCount) {
                    _cardsCounter.color = Color.red;
                }
                else if (count >= Config.Instance.MinCardsInDeckCount && count < Config.Instance.MaxCardsInDeckCount) {
                    _cardsCounter.color = Color.yellow;
                }
                else {
                    _cardsCounter.color = Color.green;
                }
            }
        }

        /// <summary>
        /// The mana curve is optional. The node and the deck view are always shown.
        /// </summary>
        public void ShowNode() {
            if (_manaCurve != null) {
                _manaCurve.SetActive(true);
            }
            _node.gameObject.SetActive(true);
            _deckCardsView.Show();
        }

        /// <summary>
        /// Also turns the info toggle off, so the info panel is closed when the node is shown
        /// again.
        /// </summary>
        public void HideNode() {
            if (_manaCurve != null) {
                _manaCurve.SetActive(false);
            }
            _node.gameObject.SetActive(false);
            _deckCardsView.Hide();
            if (_infoToggle != null) {
                _infoToggle.isOn = false;
            }
        }

        /// <summary>
        /// An empty name is rejected, and the field is set back to the deck's current name rather
        /// than left blank.
        /// </summary>
        public void RenameDeck(string value) {
            if (!string.IsNullOrEmpty(value)) {
                CurrentDeck.Name = value;
            }
            else {
                _inputDeckName.text = CurrentDeck.Name;
            }
        }

        [UsedImplicitly]
        public void HandleUserSelection(GameObject touchedObject) {
            if (touchedObject.GetComponent<ModuleInfo>() != null) {
                AddCard(CardUtils.FindCardById(touchedObject.GetComponent<ModuleInfo>().CardData.StringId));
            }
            else if (touchedObject.GetComponent<GameCard>() != null) {
                AddCard(CardUtils.FindCardById(touchedObject.GetComponent<GameCard>().Card.CompressedCard.StringId));
            }
        }

        /// <summary>
        /// Decks that are not customizable ignore removal. After a removal the deck is reloaded
        /// without changing the scroll behaviour.
        /// </summary>
        public void RemoveCard(GameObject cardButton) {
            if (! CurrentDeck.Customizable)
                return;
            CurrentDeck.RemoveCard(cardButton.GetComponent<CreateCardButton>().CurrentCard);
            LoadDeck(CurrentDeck, LoadDeckBehaviour.Undefined);
        }

        public void RemoveModule(GameObject moduleButton) {
            if (! CurrentDeck.Customizable)
                return;
            CurrentDeck.RemoveModule(moduleButton.GetComponent<GameAbility>().Skill);
            LoadDeck(CurrentDeck, LoadDeckBehaviour.Undefined);
        }

        /// <summary>
        /// Removes whatever module each slot currently shows, using the slot's Skill rather than
        /// the deck's module list. Empty slots are skipped.
        /// </summary>
        public void RemoveAllModules() {
            if (! CurrentDeck.Customizable)
                return;
            foreach (var module in _deckModules) {
                if (module.Skill != null) {
                    CurrentDeck.RemoveModule(module.Skill);
                }
            }
            LoadDeck(CurrentDeck, LoadDeckBehaviour.Undefined);
        }

        /// <summary>
        /// The card is added only while the deck is below the maximum. Sorting and reloading happen
        /// either way, so a full deck is just redrawn.
        /// </summary>
        public void AddCard(GameObject cardButton) {
            if (CurrentDeck.Count() < Config.Instance.MaxCardsInDeckCount) {
                CurrentDeck.AddCard(cardButton.GetComponent<CreateCardButton>().CurrentCard);
            }
            CurrentDeck.SortByMana();
            LoadDeck(CurrentDeck, LoadDeckBehaviour.Undefined);
        }

        /// <summary>
        /// Hero skills count against the module cap and everything else against the card cap. For
        /// example, with a module cap of 2 and two modules already present, a third hero skill is
        /// dropped and the deck is only resorted and reloaded.
        /// </summary>
        public void AddCard(ICard card) {
            if (card.IsHeroSkill) {
                if (CurrentDeck.ModulesList.Count < Config.Instance.MaxModulesInDeckCount) {
                    CurrentDeck.AddModule(card as HeroSkill, false);
                }
            }
            else if (CurrentDeck.Count() < Config.Instance.MaxCardsInDeckCount) {
                CurrentDeck.AddCard(card as CompressedCard);
            }
            CurrentDeck.SortByMana();
            LoadDeck(CurrentDeck, LoadDeckBehaviour.Undefined);
        }

        /// <summary>
        /// Factions with no basic module are left unchanged. The module goes through AddCard, so
        /// the module cap applies.
        /// </summary>
        public void AddBasicModuleForCurrentDeck() {
            if (AvailableHeroSkills.Instance.BasicModules.ContainsKey(CurrentDeck.Hero.Faction)) {
                AddCard(AvailableHeroSkills.Instance.BasicModules[CurrentDeck.Hero.Faction]);
            }
        }

        /// <summary>
        /// Matches a hero whose lower-cased faction equals the argument, so the argument must
        /// already be lower case. A predefined deck is swapped for a clone of that hero's default
        /// deck and committed. A user deck keeps its object but takes the default deck's JSON with
        /// the cards emptied, and revert is hidden. Both paths then get a fresh name, a sort, the
        /// basic module and a reload scrolled to the start.
        /// </summary>
        public void OnHeroSelect(string faction) {
            var hero = ((AvailableHeroes)SimpleSingleton<GlobalManager>.Instance.Requests["out.myheroes"]).HeroesList.Find(
                s => s.Faction.ToLower() == faction);
            CurrentDeck.Hero = hero;
            if (CurrentDeck.Predefined) {
                CurrentDeck.Predefined = false;
                var defaultCollections = (DefaultCollections)SimpleSingleton<GlobalManager>.Instance.Requests["out.defaultcollections"];
                var predefinedHeroDeck = defaultCollections.DeckList.Find(d => d.Hero.UniqueId == hero.UniqueId);
                if (predefinedHeroDeck != null) {
                    CurrentDeck =  predefinedHeroDeck.CloneDeck();
                    // Random.Range with int arguments excludes the upper bound, so the suffix runs
                    // from 0 to 9998.
                    CurrentDeck.Signature = "NewDeck" + UnityEngine.Random.Range(0, 9999);
                    CurrentDeck.Commit();
                }
            }
            else {
                var defaultCollections = (DefaultCollections)SimpleSingleton<GlobalManager>.Instance.Requests["out.defaultcollections"];
                var predefinedHeroDeck = defaultCollections.DeckList.Find(d => d.Hero.UniqueId == hero.UniqueId);
                if (predefinedHeroDeck != null) {
                    // Re-parsing the serialized text gives a separate JSON object, so replacing
                    // "cards" below leaves the default deck's JSON untouched.
                    CurrentDeck.ResponseJson = JSONObject.Create(predefinedHeroDeck.ResponseJson.ToString(), -2, false, false);
                    CurrentDeck.ResponseJson.RemoveField("cards");
                    CurrentDeck.ResponseJson.AddField("cards", new JSONObject());
                    CurrentDeck.Signature = "NewDeck" + UnityEngine.Random.Range(0, 9999);
                }
                _revertDeckButton.gameObject.SetActive(false);
            }
            var availableDecks = (AvailableDecks)SimpleSingleton<GlobalManager>.Instance.Requests["out.availablecollections"];
            CurrentDeck.Name = availableDecks.GetNextDeckName(hero.FactionName);
            // Keeps the JSON name in step with the generated Name.
            CurrentDeck.ResponseJson.SetField("name", CurrentDeck.Name);
            CurrentDeck.SortByMana();
            AddBasicModuleForCurrentDeck();
            LoadDeck(CurrentDeck, LoadDeckBehaviour.ScrollToStart);
        }

        public void LoadDeck(Deck deck, LoadDeckBehaviour loadBehaviour, bool reloadPage = false) {
            // The page is read before anything changes, so that reloadPage can return the card
            // field to the same page.
            int currentPage = _cardField.Page;
            CurrentDeck = deck;
            _inputDeckName.text = CurrentDeck.Name;
            _faction.sprite = UnitySingleton<HeroIconsStorage>.Instance.GetHeroIcon(deck.Hero.Faction);
            _deckCardsView.LoadDeck(deck, loadBehaviour);
            // Every slot is cleared before the deck's modules are written in, so modules from a
            // previous deck don't remain.
            foreach (var abill in _deckModules) {
                abill.Reset();
            }
            for (int i = 0; i < deck.ModulesList.Count; i++) {
                _deckModules[i].UpdateAbilityState(deck.ModulesList[i], 0, false);
            }
            _deckImage.sprite = UnitySingleton<HeroIconsStorage>.Instance.GetHeroIcon(CurrentDeck.Hero.Faction);
            if (_heroIcon != null) {
                // The callback is empty, so only the sprite returned straight away is used.
                _heroIcon.sprite = SimpleSingleton<ImageCache>.Instance.TextureForKey(
                    deck.Hero.Faction, texture1 => { }, ImageCache.TextureType.Faction);
            }
            if (_commanderName != null) {
                _commanderName.text = CurrentDeck.Hero.Name;
            }
            if (_factionName != null) {
                _factionName.text = CurrentDeck.Hero.FactionName;
            }

            if (_deckButton != null) {
                _deckButton.interactable = true;
            }
            // Locks are refreshed on every load, so the card field reflects the deck that was just
            // loaded.
            _cardField.UpdateLocks();
            if (reloadPage) {
                _cardField.ReloadCards(currentPage);
            }
        }

        /// <summary>
        /// Receives scroll-state changes from DeckCardsView.
        /// </summary>
        private void OnScrollDeck(bool isDeckScrolling) {
            _isDeckScrolling = isDeckScrolling;
        }
    }
}
