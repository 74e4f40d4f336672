/*
 * Runs the deck builder screen as a state machine over four screen states: picking a deck, picking
 * a hero, editing a deck, and the dispersion (fusion) mode. Each transition swaps panels, plays
 * animations and sets card filters. The constructor registers mouse and long-touch listeners and
 * subscribes to the messages manager; Dispose removes them and, while a deck is being edited,
 * sends that deck to the server. Each frame, UpdateT reapplies config locks, advances the
 * long-press timer that starts on left mouse down, and places the hover previews for cards and
 * modules. All card filters live in one shared Filterer and are fetched by type, so setting
 * CurrentDeck or a filter value changes what the card field lists. Previews stay off until
 * LoadDecksInfo has created the preview objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using Assets.Scripts.Analytics;
using Assets.Scripts.AssetManagement;
using Assets.Scripts.Configs;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.InputHandlers;
using Assets.Scripts.Engine.MonoBehaviourSimulation;
using Assets.Scripts.Engine.Scenes;
using Assets.Scripts.Events;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.PopupControllers;
using Assets.Scripts.Game.Touches;
using Assets.Scripts.Game.Tutorial;
using Assets.Scripts.Helpers;
using Assets.Scripts.Localization;
using Assets.Scripts.Popups;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Core.UiInfluence;
using Assets.Scripts.UI.SceneContollers.Common;
using Holoville.HOTween;
using HoloUtils;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.SceneContollers.DeckBuilder
{
    public class DeckManager : IDisposable, IUpdatable, IDeckBuilderContext, IFactionSwapper
    {
        #region Fields
        /// <summary>
        /// Anchored x position that HideDispersionCoroutine waits for FusionBuilderUI to reach or
        /// pass.
        /// </summary>
        public const float FUSION_MODE_X = 1186f;
     
        public const float LONG_TAP_LENGTH = 0.5f;
        private DeckBuilderUi _builderUi;

        private DeckBuilderCardField _cardField;

        private GameCardPreview _cardPreview;

        private ModuleInfo _modulePreview;

        private GameObject _currentVisualCard;

        /// <summary>
        /// When true, ShowDecksPanel hides CardsCounterNode and HideDecksPanel shows it; when
        /// false, the node is left alone.
        /// </summary>
        private bool _autoEnableCardsCounterNode;

        /// <summary>
        /// Deck count recorded just before a removal by RemoveDeckWithId or RemoveDeckCall;
        /// UpdateDecksPanel compares it with the current count to detect the collection dropping
        /// below its maximum.
        /// </summary>
        private int _deckCount;
        /// <summary>
        /// Scale tween of the card preview; it is killed before a new one starts, so two tweens
        /// never drive the same transform.
        /// </summary>
        private Tweener _currentTweener;

        /// <summary>
        /// The single filter chain for the card field; every filter property below fetches its
        /// sub-filter from here by type, so the Filterer owns those objects.
        /// </summary>
        private Filterer<ICard> _cardsFilter;
        private DeckEditor _deckEditor;
        /// <summary>
        /// Recomputed by UpdateButtonsState from the collection and user state; together with
        /// _showDeckState it selects the left panel animation.
        /// </summary>
        private bool _showBoosterState;
        private bool _showDeckState;
        /// <summary>
        /// Looping sound started by the last dispersion transition; it is stopped before the next
        /// one starts, so only one plays.
        /// </summary>
        private AudioSource _sound;
        /// <summary>
        /// Seconds the left button has been held, or -1 when no press is running. UpdateT adds
        /// deltaTime only while it is non-negative. UpdateCardPreview shows a preview once it
        /// reaches TimeOfLongTouch. Example: with a threshold of 0.5 and 0.1 s frames, the preview
        /// appears on the fifth frame after the press.
        /// </summary>
        private float _longTapLength = -1f;
        
        /// <summary>
        /// The screen opens on deck selection; UpdateBuilderState is the only place that changes
        /// this field.
        /// </summary>
        private DeckScreenStates _currentState = DeckScreenStates.SelectDeck;
        

        public GameObject MainNode;
        public bool OnlyCustomizable;

        /// <summary>
        /// Set by OnScrollDeck while the deck list scrolls; the next left-button release consumes
        /// it and skips selection, so a drag does not count as a click.
        /// </summary>
        private bool _wasDeckScrolled;
        private IUserActionsBinder _actionsBinder;

        /// <summary>
        /// Set by the constructor and cleared by Dispose; the most recently constructed manager is
        /// the one returned by Instance.
        /// </summary>
        private static DeckManager _instance;

        /// <summary>
        /// Order of the screen flow: select a deck, select a hero for a new deck, edit the deck;
        /// Dispersion can be entered from any of them through OpenFusionMode.
        /// </summary>
        public enum DeckScreenStates
        {
            SelectDeck,
            SelectHero,
            ManageDeck,
            Dispersion
        }
        public readonly SelectedDeckOptionsController SelectedDeckOptionsController;
        #endregion
        #region Getters&Setters

        /// <summary>
        /// Each filter property looks up its filter in the shared Filterer on every access, so
        /// values set here are applied to the card field's list.
        /// </summary>
        public ManaCostFilter ManaCostFilter
        {
            get { return _cardsFilter.GetFilterWithType<ManaCostFilter>(); }
        }

        public CardModuleFilter CardModuleFilter
        {
            get { return _cardsFilter.GetFilterWithType<CardModuleFilter>(); }
        }

        public FactionFilter FactionFilter
        {
            get { return _cardsFilter.GetFilterWithType<FactionFilter>(); }
        }

        public SearchStringFilter SearchStringFilter
        {
            get { return _cardsFilter.GetFilterWithType<SearchStringFilter>(); }
        }
        public IdFilter IdFilter
        {
            get { return _cardsFilter.GetFilterWithType<IdFilter>(); }
        }

        private DeckFilter DeckFilter
        {
            get { return _cardsFilter.GetFilterWithType<DeckFilter>(); }
        }

        /// <summary>
        /// The current deck is stored as the DeckFilter value, so assigning a deck (or null) also
        /// changes which cards the field filters against.
        /// </summary>
        public Deck CurrentDeck
        {
            get { return DeckFilter.Value; }
            set { DeckFilter.Value = value; }
        }

        public DeckEditor DeckEditor
        {
            get { return _deckEditor; }
        }

        private PresentedInUserCollectionFilter PresentedInUserCollectionFilter
        {
            get { return _cardsFilter.GetFilterWithType<PresentedInUserCollectionFilter>(); }
        }

        private ShowUndispersibleCardsFilter ShowUndispersibleCardsFilter
        {
            get { return _cardsFilter.GetFilterWithType<ShowUndispersibleCardsFilter>(); }
        }

        public DeckScreenStates CurrentState
        {
            get { return _currentState; }
        }
        #endregion

        /// <summary>
        /// Registers all three mouse listeners first. If mainNode is null, the UI and card field
        /// are not looked up. The card field gets this manager twice (as deck builder context and
        /// faction swapper) plus the scroll and popup-state callbacks.
        /// </summary>
        public DeckManager(IEventsManager eventsManager, IUserActionsBinder actionsBinder, GameObject mainNode, Filterer<ICard> cardsFilter, DeckEditor deckEditor, bool autoEnableCardsCounterNode, SelectedDeckOptionsController controller)
        {
            _instance = this;
            _autoEnableCardsCounterNode = autoEnableCardsCounterNode;
            _cardsFilter = cardsFilter;
            _deckEditor = deckEditor;
            _actionsBinder = actionsBinder;
            _actionsBinder.AddMouseListener(MouseButtonTypes.Left, ActionTypes.Down, OnLeftMouseButtonDown);
            _actionsBinder.AddMouseListener(MouseButtonTypes.Left, ActionTypes.Up, OnLeftMouseButtonUp);
            _actionsBinder.AddMouseListener(MouseButtonTypes.Right, ActionTypes.Down, OnRightMouseButtonDown);
            MainNode = mainNode;
            if (MainNode != null)
            {
                _builderUi = MainNode.GetComponent<DeckBuilderUi>();
                _cardField = BuilderUi.CardsField;
                _cardField.Init(actionsBinder, eventsManager, cardsFilter, this, this, OnScrollDeck, GetPreviewCardState);
            }
            
            // Registers with the messages manager; Dispose unsubscribes, so the two calls must
            // stay paired.
            MonoBehaviourMessagesManager.Instance.Subscribe(this);

            FactionFilter.Value = "neutral";

            // The undispersible toggle only filters in dispersion mode: the value is true whenever
            // the toggle is on or the screen is in any other state.
            actionsBinder.OverrideUiInfluenceListener(new TogglePressedUiInfluence(BuilderUi.UndispersibleFilter),
                delegate(bool val) { ShowUndispersibleCardsFilter.Value = val || CurrentState != DeckScreenStates.Dispersion; });
            
            // A long touch goes through the same preview path as a right click, using the touch's
            // start position.
            actionsBinder.TouchController.AddListener(ScTouchType.LongTouch, OnLongTouch);
            SelectedDeckOptionsController = controller;
        }

        public static DeckManager Instance
        {
            get
            {
                return _instance;
            }
        }

        public static bool HasInstance()
        {
            return _instance != null;
        }


        public DeckBuilderUi BuilderUi
        {
            get { return _builderUi; }
        }

/////////////////////////////////////////////////////DECK BUILDER STATE ////////////////////////////////////////////////////////////
        

        public void LoadDecksInfo()
        {
            // Resets to deck selection before anything else so panels and filters start from a
            // known state, then builds both preview objects, hidden until hovered.
            UpdateBuilderState(DeckScreenStates.SelectDeck);

            CreatePreviewCard();

            _modulePreview = (UnityEngine.Object.Instantiate(Resources.Load("ModulesPrefab")) as GameObject).GetComponent<ModuleInfo>();
            _modulePreview.ConvertToPreview();
            _modulePreview.gameObject.SetActive(false);

            FactionFilter.Value = "Neutral";
            ManaCostFilter.Value = -1;

            // A deck queued by the main menu opens straight into editing. The request is cleared
            // so it is used once, and the left panel plays its closed idle pose instead of the
            // open one.
            if (MainMenuManager.Instance.EditCurrentDeck != null)
            {
                LoadCardsInDeck(MainMenuManager.Instance.EditCurrentDeck);
                MainMenuManager.Instance.EditCurrentDeck = null;
                RunLeftSideAnimation(false, true);
            }
            else
            {
                RunLeftSideAnimation(true, true);
            }
        }


        /// <summary>
        /// The card preview is parented under the dispersion manager at unit scale and the origin,
        /// then hidden; UpdateCardPreview later moves, reparents and shows it.
        /// </summary>
        private void CreatePreviewCard()
        {
			GameObject cardPreview = (UnityEngine.Object.Instantiate(Resources.Load("CardsAndUnits/CardPrefab")) as GameObject);
            cardPreview.transform.parent = BuilderUi.DispersionManager.transform;
            cardPreview.transform.localScale = Vector3.one;
            cardPreview.transform.localPosition = Vector3.zero;
            cardPreview.SetActive(false);

            _cardPreview = cardPreview.GetComponent<GameCardPreview>();
            _cardPreview.ConvertToPreview();
        }


        /// <summary>
        /// The new-deck button is shown only when the collection is below its maximum and the
        /// config does not block it; the booster button only when the user has boosters. Example: a
        /// maximum of 9 with 9 decks hides the new-deck button.
        /// </summary>
        public void UpdateButtonsState()
        {
            var decks = (AvailableDecks) SimpleSingleton<GlobalManager>.Instance.Requests["out.availablecollections"];
            _showDeckState = (decks.Count() != Config.Instance.MaxDecksInCollectionCount) && !SimpleSingleton<GameConfig>.Instance.BlockCreateDeckButton;
            var userState = (UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"];
            _showBoosterState = userState.BoostersCount != 0;
        }


        /// <summary>
        /// Picks a left panel animation from the two button flags. Idle variants jump straight to a
        /// pose, and all cross-fades use zero duration, so the switch is immediate.
        /// </summary>
        public void RunLeftSideAnimation(bool isOpenAnimation, bool isIdleAnimation = false)
        {
            UpdateButtonsState();

            Animator anim = BuilderUi.LeftPanelGameObject.GetComponent<Animator>();
            if (isIdleAnimation)
            {
                // Checks run from the most specific case to the least, so the combined state with
                // both buttons must be tested before either single flag.
                if (_showBoosterState && _showDeckState && isOpenAnimation)
                {
                    anim.CrossFade("DeckNodeIdle", 0);
                    return;
                }

                if (_showBoosterState && isOpenAnimation)
                {
                    anim.CrossFade("OpenBoostIdle", 0);
                    return;
                }

                if (_showDeckState && isOpenAnimation)
                {
                    anim.CrossFade("NewDeckBtnIdle", 0);
                    return;
                }

                if (isOpenAnimation)
                {
                    anim.CrossFade("BtnEditRemoveIdle", 0);
                    return;
                }

                anim.CrossFade("CloseDeckNodeIdle", 0);
                return;
            }

            if (isOpenAnimation)
            {
                if (_showBoosterState && _showDeckState)
                {
                    anim.CrossFade("OpenDeckNode", 0);
                    return;
                }
                if (_showBoosterState)
                {
                    anim.CrossFade("OpenBoost", 0);
                    return;
                }
                if (_showDeckState)
                {
                    anim.CrossFade("OpenNewDeck", 0);
                    return;
                }
                // With neither button to show, opening uses the same idle pose as the idle branch.
                anim.CrossFade("BtnEditRemoveIdle", 0);
                return;
            }

            if (_showBoosterState && _showDeckState)
            {
                anim.CrossFade("CloseDeckNode", 0);
                return;
            }

            if (_showBoosterState)
            {
                anim.CrossFade("CloseBoost", 0);
                return;
            }

            if (_showDeckState)
            {
                anim.CrossFade("CloseNewDeck", 0);
                return;
            }

            anim.CrossFade("CloseDeckNodeIdle", 0);
        }



        private void UpdateButtonsVisibility()
        {
            BuilderUi.BackButton.gameObject.SetActive(!SimpleSingleton<GameConfig>.Instance.BlockBackDeckBuilderButton);
        }

        /// <summary>
        /// Priority is deck card, then module, then collection card. Any hit resets the long-press
        /// timer to -1, so the hover preview in UpdateCardPreview stops counting for this press.
        /// </summary>
        private void ShowPreviewCardByCollider(Collider collider)
        {
            GameCard visualCard = collider.gameObject.GetComponent<GameCard>();
            CreateCardButton card = collider.gameObject.GetComponent<CreateCardButton>();
            ModuleInfo module = collider.gameObject.GetComponent<ModuleInfo>();
            if (visualCard != null)
            {
                _longTapLength = -1f;
                DeckCardPreviewPopupController.ShowPopup(visualCard.Card);
            }
            else if (module != null)
            {
                _longTapLength = -1f;
                DeckCardPreviewPopupController.ShowPopup(module.HeroSkill);
            }
            else if (card != null)
            {
                _longTapLength = -1f;
                card.Preview = true;
                // Clearing the mana filter first keeps the target card in the filtered list, so
                // PointOnCard can find it.
                ManaCostFilter.Value = -1;
                _cardField.PointOnCard(card.CurrentCard.Name);
            }
        }

        /// <summary>
        /// The caption reads "save" while editing a deck and "back" in every other state; missing
        /// text entries are skipped.
        /// </summary>
        private void UpdateBackButtonCaption()
        {
            foreach (Text BackButtonText in BuilderUi.BackButtonText)
            {
                if (BackButtonText != null)
                {
                    BackButtonText.text = LocalizationHelper.GetString((CurrentState == DeckScreenStates.ManageDeck) ? "save" : "back", CaseTranslator.Case.AsIs);
                }
            }
        }

        /// <summary>
        /// Sets the filters to cards, the given faction and any mana cost before pointing, so the
        /// card is in the list the field scrolls through.
        /// </summary>
        public void SearchCardRightClick(string faction, string cardId)
        {
            CardModuleFilter.Value = CardModuleFilterType.Cards;
            FactionFilter.Value = faction;
            ManaCostFilter.Value = -1;
            _cardField.PointOnCard(cardId);
        }

        public void SearchCardRightClick(CreateCardButton button)
        {
            SearchCardRightClick(button.CurrentCard.Faction, button.CurrentCard.StringId);
        }

        public void SearchModuleRightClick(GameAbility button)
        {
            SearchCardRightClick(button.Skill.Faction, button.Skill.StringId);
        }

        /// <summary>
        /// Runs every frame. It does nothing while the preview is missing or a popup is open, and
        /// hides both previews in dispersion mode or when the UI camera ray, limited to a distance
        /// of 50, hits nothing.
        /// </summary>
        private void UpdateCardPreview()
        {
            if (_cardPreview == null || PopupsController.Instance.GetPopupsCount() > 0)
                return;

            Ray ray = BuilderUi.UiCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);

            RaycastHit hit;
            if ((Physics.Raycast(ray, out hit, 50)) && (CurrentState != DeckScreenStates.Dispersion))
            {
                CreateCardButton card = hit.collider.gameObject.GetComponent<CreateCardButton>();
                GameAbility module = hit.collider.gameObject.GetComponent<GameAbility>();

                if ((card != null) && (card.CurrentCard != null))
                {
                    // The preview is rebuilt only when the hovered card changed or the preview is
                    // hidden, so holding over one card does not restart its grow tween every
                    // frame.
                    if (_cardPreview.Card == null || _cardPreview.Card.Id != card.CurrentCard.Id || !_cardPreview.gameObject.activeSelf)
                    {
                        _cardPreview.InitCard(Card.FromCompressedCard(card.CurrentCard));
                        _cardPreview.transform.position = hit.collider.gameObject.GetComponent<RectTransform>().anchoredPosition3D + new Vector3(-450, 50, -200);

                        // Clamps the preview's y to the range -480 to 480; for example, a computed
                        // y of 600 becomes 480 while x and z are kept.
                        if (_cardPreview.transform.position.y > 480)
                            _cardPreview.transform.position = new Vector3(_cardPreview.transform.position.x, 480,
                                _cardPreview.transform.position.z);

                        if (_cardPreview.transform.position.y < -480)
                            _cardPreview.transform.position = new Vector3(_cardPreview.transform.position.x, -480,
                                _cardPreview.transform.position.z);

                        if (_currentTweener != null)
                        {
                            _currentTweener.Kill();
                            _currentTweener = null;
                        }

                        // When an anchor exists, the preview is moved under it and centred there,
                        // replacing the position computed above.
                        if (_builderUi.CardPreviewAnchor != null)
                        {
                            _cardPreview.transform.SetParent(_builderUi.CardPreviewAnchor.transform, false);
                            _cardPreview.transform.localPosition = new Vector3(0, 0, 0);
                        }
						
                        // Applies the faction glow of the hovered card to the preview.
                        _cardPreview.GetComponent<GameCompositeCard>().Card.ActiveEffect.ActivateFactionGlow(card.CurrentCard.Faction);

                        // The preview starts at zero scale and grows to full size over 0.15 s with
                        // a sine ease-out, after a 0.3 s delay.
                        _cardPreview.transform.localScale = new Vector3(0, 0, 0);
                        _currentTweener = HOTween.To(_cardPreview.transform, 0.15f, "localScale", new Vector3(1.0f, 1.0f, 1.0f), true, EaseType.EaseOutSine, 0.3f);
                    }

                    // While the deck list scrolls, the card preview stays hidden so a drag does
                    // not make previews pop up.
                    if (!_deckEditor.IsDeckScrolling)
                    {
                        // The preview and the button's Preview flag turn on only once the current
                        // press has lasted at least the touch controller's long-touch time.
                        _cardPreview.gameObject.SetActive(_longTapLength >= _actionsBinder.TouchController.TimeOfLongTouch);
                        card.Preview = _longTapLength >= _actionsBinder.TouchController.TimeOfLongTouch;
                    }
                    else
                    {
                        if (_cardPreview.gameObject.activeInHierarchy)
                            _cardPreview.gameObject.SetActive(false);
                    }

                    // Only one preview is visible at a time: showing a card hides the module
                    // preview, and the module branch below hides the card preview.
                    _modulePreview.gameObject.SetActive(false);
                }
                else if ((module != null) && (module.Skill != null))
                {

                    if (_modulePreview.HeroSkill == null || _modulePreview.HeroSkill.Id != module.Skill.Id || !_modulePreview.gameObject.activeSelf)
                    {
                        _modulePreview.gameObject.SetActive(true);
                        _modulePreview.UpdateModuleInfo(module.Skill);
                        _modulePreview.transform.position = hit.collider.gameObject.transform.parent.position + new Vector3(4990, -550, -50);

                        if (_modulePreview.CurrentTweener != null)
                        {
                            _modulePreview.CurrentTweener.Kill();
                            _modulePreview.CurrentTweener = null;
                        }

                        // Modules are previewed at 2.3 times scale on x and y, with z kept at 1.
                        const float scale = 2.3f;
                        if (_builderUi.CardPreviewAnchor != null)
                        {
                            _modulePreview.transform.SetParent(_builderUi.CardPreviewAnchor.transform, false);
                            _modulePreview.transform.localPosition = new Vector3(0, 0, 0);
                        }

                        _modulePreview.transform.localScale = new Vector3(0, 0, 0);
                        _modulePreview.CurrentTweener = HOTween.To(_modulePreview.transform, 0.15f, "localScale", new Vector3(scale, scale, 1.0f), true, EaseType.EaseOutSine, 0.3f);
                    }

                    _modulePreview.gameObject.SetActive(_longTapLength >= _actionsBinder.TouchController.TimeOfLongTouch);
                    module.Preview = _longTapLength >= _actionsBinder.TouchController.TimeOfLongTouch;

                    _cardPreview.gameObject.SetActive(false);
                }
                else
                {
                    _modulePreview.gameObject.SetActive(false);
                    _cardPreview.gameObject.SetActive(false);
                }
            }
            else
            {
                _cardPreview.gameObject.SetActive(false);
                _modulePreview.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Enables only unlocked faction buttons, then activates the first enabled one in array
        /// order; if none are unlocked, no button is activated.
        /// </summary>
        public void LoadHeroes()
        {
            BuilderUi.DeckBuilderUiGameObject.GetComponent<Animator>().CrossFade("SelectHeroOn", 0.0f);

            foreach (FactionFilterButton button in _builderUi.FactionToggles)
                button.Interactable = SimpleSingleton<AvailableFactions>.Instance.IsUnlocked(button.FactionFilterValue);
               
            foreach (FactionFilterButton factionFilterButton in _builderUi.FactionToggles)
            {
                if(!factionFilterButton.Interactable)
                    continue;
                factionFilterButton.SetActive();
                break;
            }
        }


        /// <summary>
        /// The faction is passed to the editor before the state switch, so the deck loaded into
        /// ManageDeck already belongs to the chosen hero.
        /// </summary>
        public void OnHeroSelect(string faction)
        {
            BuilderUi.DeckBuilderUiGameObject.GetComponent<Animator>().CrossFade("DeckbuilderDeafult", 0.0f);
            
            _deckEditor.OnHeroSelect(faction);
            UpdateBuilderState(DeckScreenStates.ManageDeck);
            _deckEditor.LoadDeck(CurrentDeck, LoadDeckBehaviour.ScrollToStart);
        }

        /// <summary>
        /// A given deck has unavailable cards and modules removed and committed before it becomes
        /// current, then is sorted by mana for display. A null deck starts a new one through hero
        /// selection instead. startEditing controls whether the editing event fires here.
        /// </summary>
        public void LoadCardsInDeck(Deck deck, bool startEditing = true)
        {
            if (deck != null)
            {
                deck.RemoveUnavailableCards();
                deck.RemoveUnavailableModules();
                deck.Commit();
                CurrentDeck = deck;
                UpdateBuilderState(DeckScreenStates.ManageDeck);
                deck.SortByMana();
                _deckEditor.LoadDeck(deck, LoadDeckBehaviour.ScrollToStart);
                if (startEditing)
                    DeckEvents.Instance.StartEditing(CurrentDeck, false);
            }
            else
            {
                CreateNewDeck(true);
           
                if (startEditing)
                {
                    DeckEvents.Instance.StartEditing(CurrentDeck, true);
                }
            }
        }

        /// <summary>
        /// Moves to hero selection with a fresh deck. The signature is "NewDeck" plus a number from
        /// 0 to 9998 (the integer Range excludes its maximum), and the default name is a number
        /// from 0 to 9999, which is copied into the name input field. Predefined is the inverse of
        /// empty.
        /// </summary>
        public void CreateNewDeck(bool empty)
        {
            UpdateBuilderState(DeckScreenStates.SelectHero);
            CurrentDeck = new Deck();
            CurrentDeck.Signature = "NewDeck" + UnityEngine.Random.Range(0, 9999);
            CurrentDeck.Predefined = !empty;

            CurrentDeck.Name = string.Empty + UnityEngine.Random.Range(0, 10000);
            MainNode.GetComponent<DeckBuilderUi>().CurrentDeckName.GetComponent<InputField>().text = CurrentDeck.Name;

            LoadHeroes();

            DeckEvents.Instance.StartEditing(CurrentDeck, true);
        }


        /// <summary>
        /// Leaving dispersion always hides its panel first, and oldState records that the screen
        /// came from dispersion. In dispersion, cards outside the user's collection are listed and
        /// undispersible cards follow the toggle; other states list only owned cards and always
        /// include undispersible ones.
        /// </summary>
        public void UpdateBuilderState(DeckScreenStates state)
        {
            if (CurrentState == DeckScreenStates.Dispersion)
                HideDispersionPanel();            
            var oldState = CurrentState == DeckScreenStates.Dispersion;
            _currentState = state;

            ShowUndispersibleCardsFilter.Value = BuilderUi.UndispersibleFilter.isOn || CurrentState != DeckScreenStates.Dispersion;
            PresentedInUserCollectionFilter.Value = CurrentState != DeckScreenStates.Dispersion;

            switch (CurrentState)
            {
                case DeckScreenStates.SelectDeck:
                    ManaCostFilter.Value = -1;
                    ShowDecksPanel();
                    _deckEditor.HideNode();
                    HideHeroesPanel();
                    ShowCardFieldPanel();
                    UpdateAvailableFactions();
                    break;
                case DeckScreenStates.SelectHero:
                    _deckEditor.ShowNode();
                    ShowHeroesPanel();
                    HideDecksPanel();
                    HideCardFieldPanel();
                    break;
                case DeckScreenStates.ManageDeck:
                    ManaCostFilter.Value = -1;
                    HideDecksPanel();
                    _deckEditor.ShowNode();
                    HideHeroesPanel();
                    ShowCardFieldPanel();
                    UpdateAvailableFactions();
                    // Coming back from dispersion reloads the deck so removals made there are
                    // applied. The nested call passes ManageDeck again, but oldState is then
                    // false, so the recursion stops after one level.
                    if (oldState && CurrentDeck != null)
                        LoadCardsInDeck(CurrentDeck, false);
                    break;
                case DeckScreenStates.Dispersion:
                    ShowDispersionPanel();
                    ManaCostFilter.Value = -1;
                    RunLeftSideAnimation(false, false);
                    HideHeroesPanel();
                    ShowCardFieldPanel();
                    UpdateAvailableFactions();
                    break;
                default:
                    break;
            }
            UpdateButtonsVisibility();
        }

        /// <summary>
        /// Stops both tracked coroutines before starting a new one, so an earlier show or hide wait
        /// is not left running.
        /// </summary>
        private void ShowDispersionPanel()
        {
            if (BuilderUi.FusionBlock != null)
                BuilderUi.FusionBlock.gameObject.SetActive(true);
            BuilderUi.DeckBuilderUiGameObject.GetComponent<Animator>().CrossFade("FusionModeOn", 0.0f);

            if (_sound != null)
                _sound.Stop();
            _sound = AudioStorage.Instance.PlayCustomSound("ui_sfx_deck_scene_open", true);

            if (_showDispersionCoroutine != null)
            {
                HelperCoroutine.Instance.StopCoroutine(_showDispersionCoroutine);
                _showDispersionCoroutine = null;
            }
            
            if (_hideDispersionCoroutine != null)
            {
                HelperCoroutine.Instance.StopCoroutine(_hideDispersionCoroutine);
                _hideDispersionCoroutine = null;
            }

            _showDispersionCoroutine = HelperCoroutine.Instance.StartCoroutine(ShowDispersionCoroutine());
        }

        /// <summary>
        /// Clears the card shown in the dispersion manager, swaps the looping sound to the closing
        /// one and starts the fusion-off animation.
        /// </summary>
        private void HideDispersionPanel()
        {
            DispersionManager.Instance.UpdateCard(null);
            if (_sound != null)
                _sound.Stop();
            _sound = AudioStorage.Instance.PlayCustomSound("ui_sfx_deck_scene_close", true);
            BuilderUi.DeckBuilderUiGameObject.GetComponent<Animator>().CrossFade("FusionModeOff", 0.0f);

            if (_showDispersionCoroutine != null)
            {
                HelperCoroutine.Instance.StopCoroutine(_showDispersionCoroutine);
                _showDispersionCoroutine = null;
            }

            if (_hideDispersionCoroutine != null)
            {
                HelperCoroutine.Instance.StopCoroutine(_hideDispersionCoroutine);
                _hideDispersionCoroutine = null;
            }

            _showDispersionCoroutine = HelperCoroutine.Instance.StartCoroutine(HideDispersionCoroutine());

        }

        private Coroutine _showDispersionCoroutine;
        private Coroutine _hideDispersionCoroutine;

        /// <summary>
        /// Only waits 1.25 s; it is tracked so a quick state change can stop it.
        /// </summary>
        private IEnumerator ShowDispersionCoroutine()
        {
            yield return new WaitForSeconds(1.25f);
        }

        /// <summary>
        /// Polls once per frame and ends when FusionBuilderUI's anchored x reaches FUSION_MODE_X
        /// (1186), or as soon as BuilderUi is gone.
        /// </summary>
        private IEnumerator HideDispersionCoroutine()
        {
            while (BuilderUi != null)
            {
                var fusionBuilderUIPosition = BuilderUi.FusionBuilderUI.transform as RectTransform;
                if (fusionBuilderUIPosition.anchoredPosition.x >= FUSION_MODE_X)
                {
                    break;
                }
                yield return null;
            }
        }

        /// <summary>
        /// Restores full alpha on the canvases that ShowHeroesPanel faded to 0, and deactivates
        /// every child of the hero list.
        /// </summary>
        private void HideHeroesPanel()
        {
            GameObject heroSelectionPanel = BuilderUi.HeroesScreen.gameObject;
            heroSelectionPanel.SetActive(false);
            BuilderUi.DeckBuilderUiGameObjectCanvas.GetComponent<CanvasGroup>().alpha = 1;
            BuilderUi.FactionsPanel.GetComponent<CanvasGroup>().alpha = 1;

            GameObject heroesList = BuilderUi.HeroesList.gameObject;
            for (int i = 0; i < heroesList.transform.childCount; i++)
            {
                heroesList.transform.GetChild(i).gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Fades the deck builder canvas and the faction panel to 0 so only the hero screen, opened
        /// on the current faction filter, is visible.
        /// </summary>
        private void ShowHeroesPanel()
        {
            GameObject heroSelectionPanel = BuilderUi.HeroesScreen.gameObject;
            heroSelectionPanel.SetActive(true);
            BuilderUi.FactionsPanel.GetComponent<CanvasGroup>().alpha = 0;
            BuilderUi.DeckBuilderUiGameObjectCanvas.GetComponent<CanvasGroup>().alpha = 0;
            BuilderUi.HeroesScreen.Show(FactionFilter.Value);          
        }

        private void HideCardFieldPanel()
        {
            BuilderUi.BoardPanel.SetActive(false);
        }

        private void ShowCardFieldPanel()
        {
            BuilderUi.BoardPanel.SetActive(true);
        }

        /// <summary>
        /// Closes the left panel, hides every deck entry and shows the deck name node;
        /// ShowDecksPanel reverses each of these steps.
        /// </summary>
        public void HideDecksPanel()
        {
            RunLeftSideAnimation(false, false);
            foreach (GameObject deckObj in BuilderUi.DecksGameObject)
                deckObj.SetActive(false);

            if (_autoEnableCardsCounterNode)
            {
                BuilderUi.CardsCounterNode.SetActive(true);
            }
            
            BuilderUi.DeckNameNode.SetActive(true);
        }

        public void ShowDecksPanel()
        {
            RunLeftSideAnimation(true, false);
            foreach (GameObject deckObj in BuilderUi.DecksGameObject)
                deckObj.SetActive(true);

            if (_autoEnableCardsCounterNode)
            {
                BuilderUi.CardsCounterNode.SetActive(false);
            }
            
            BuilderUi.DeckNameNode.SetActive(false);
        }

        /// <summary>
        /// Plays the reopening animation only when the last recorded count equalled the maximum and
        /// the collection now holds one fewer. Example with a maximum of 9: a stored 9 and a
        /// current 8 plays it and stores 8, so a second call does nothing.
        /// </summary>
        public void UpdateDecksPanel()
        {
            var anim = BuilderUi.LeftPanelGameObject.GetComponent<Animator>();
            var availableDecks = (AvailableDecks) SimpleSingleton<GlobalManager>.Instance.Requests["out.availablecollections"];

            if (_deckCount == Config.Instance.MaxDecksInCollectionCount && availableDecks.Count() == Config.Instance.MaxDecksInCollectionCount - 1)
            {
                anim.CrossFade("OpenNewDeckOpenBoost", 0);
                _deckCount = availableDecks.Count();
            }
        }

        /// <summary>
        /// Records the count before removing, so UpdateDecksPanel can detect the drop. The deck is
        /// removed from the local collection first, then the server is asked to delete it.
        /// </summary>
        public void RemoveDeckWithId(Deck deck)
        {
            var availableDecks = (AvailableDecks) SimpleSingleton<GlobalManager>.Instance.Requests["out.availablecollections"];
            _deckCount = availableDecks.Count();

            availableDecks.RemoveDeck(deck);
            
            MainMenuManager.Instance.ConnectionHandler.DeleteDeck(deck);
        }

        public void RemoveDeckCall()
        {
            var availableDecks = (AvailableDecks) SimpleSingleton<GlobalManager>.Instance.Requests["out.availablecollections"];
            _deckCount = availableDecks.Count();
        }
        
        /// <summary>
        /// Runs only while the main menu manager exists and is not destroyed. A deck that already
        /// has an Id is renamed first; CreateDeck is sent in both cases, and the end of editing is
        /// reported afterwards.
        /// </summary>
        private void SyncDeckWithServer()
        {
            if (MainMenuManager.HasInstance() && !MainMenuManager.WasDestroyed)
            {
                if (!string.IsNullOrEmpty(CurrentDeck.Id))
                {
                    MainMenuManager.Instance.ConnectionHandler.RenameDeck(CurrentDeck.Id, CurrentDeck.Name);
                }

                MainMenuManager.Instance.ConnectionHandler.CreateDeck(CurrentDeck);
                CurrentDeck.UpdateResponseJson();
                DeckEvents.Instance.EndEditing(CurrentDeck);
            }
        }

        /// <summary>
        /// Syncs and updates the local collection before switching states. CurrentDeck is cleared
        /// only after the switch, so UpdateAvailableFactions still sees the edited deck.
        /// </summary>
        private void EndEditDeck()
        {
            SyncDeckWithServer();
            UpdateAvailableDecks();
            UpdateBuilderState(DeckScreenStates.SelectDeck);
            CurrentDeck = null;
        }

        /// <summary>
        /// Removes every listener the constructor added. A deck open in editing or dispersion is
        /// sent to the server only if it has cards or is already in the collection, so an untouched
        /// new deck is not created.
        /// </summary>
        public void Dispose()
        {
            _instance = null;

            _actionsBinder.RemoveMouseListener(MouseButtonTypes.Left, ActionTypes.Down, OnLeftMouseButtonDown);
            _actionsBinder.RemoveMouseListener(MouseButtonTypes.Left, ActionTypes.Up, OnLeftMouseButtonUp);
            _actionsBinder.RemoveMouseListener(MouseButtonTypes.Right, ActionTypes.Down, OnRightMouseButtonDown);
            _actionsBinder.TouchController.RemoveListener(ScTouchType.LongTouch, OnLongTouch);

            if (CurrentDeck != null)
            {
                if (CurrentState == DeckScreenStates.ManageDeck || CurrentState == DeckScreenStates.Dispersion)
                {
                    var availableDecks = (AvailableDecks) SimpleSingleton<GlobalManager>.Instance.Requests["out.availablecollections"];
                    if (CurrentDeck.Count() > 0 || availableDecks.IsDeckExist(CurrentDeck))
                    {
                        SyncDeckWithServer();
                    }
                }
            }

            MonoBehaviourMessagesManager.Instance.Unsubscribe(this);
        }

        /// <summary>
        /// Returns to the mode selection scene when the builder was opened from it, otherwise to
        /// the home scene.
        /// </summary>
        public void Back()
        {
            if ("ModeSelectionScene" == SceneLoader.Instance.OldSceneName)
            {
                SceneLoader.Instance.GoToNextScene("ModeSelectionScene");
            }
            else
            {
                SceneLoader.Instance.GoToNextScene("HomeScene");
            }
        }

        /// <summary>
        /// Hero selection ignores this button; editing saves and returns to the deck list;
        /// dispersion goes back to the deck list.
        /// </summary>
        public void BackButtonClick()
        {
            switch (CurrentState)
            {
                case DeckScreenStates.SelectDeck:
                    Back();
                    break;
                case DeckScreenStates.SelectHero:
                    break;
                case DeckScreenStates.ManageDeck:
                    EndEditDeck();
                    break;
                case DeckScreenStates.Dispersion:
                    UpdateBuilderState(DeckScreenStates.SelectDeck);
                    break;
                default:
                    break;
            }
        }

        private void UpdateAvailableDecks()
        {
            var availableDecks = (AvailableDecks) SimpleSingleton<GlobalManager>.Instance.Requests["out.availablecollections"];
            availableDecks.UpdateDeck(CurrentDeck);
        }

        /// <summary>
        /// Ignored while the back button exists but is not interactable. In editing: a deck with at
        /// least the minimum number of cards and at least one module is saved. A deck that is fully
        /// empty and not in the collection is dropped. A deck without modules asks for
        /// confirmation. A deck with too few cards shows the finish popup. Example with a minimum
        /// of 30: 30 cards and 1 module saves; 20 cards and 2 modules shows the popup.
        /// </summary>
        public void BackAndCancelButtonClick()
        {
            if (BuilderUi.BackButton != null && !BuilderUi.BackButton.interactable)
                return;

            var availableDecks = (AvailableDecks) SimpleSingleton<GlobalManager>.Instance.Requests["out.availablecollections"];
            switch (CurrentState)
            {
                case DeckScreenStates.SelectDeck:
                    Back();
                    break;
                case DeckScreenStates.ManageDeck:
                    if (CurrentDeck.Count() >= Config.Instance.MinCardsInDeckCount && CurrentDeck.ModulesList.Count > 0)
                    {
                        EndEditDeck();
                        
                    }
                    else if (CurrentDeck.ModulesList.Count == 0 && CurrentDeck.Count() == 0 && !availableDecks.IsDeckExist(CurrentDeck))
                    {
                        CurrentDeck = null;
                        UpdateBuilderState(DeckScreenStates.SelectDeck);
                    }
                    else if (CurrentDeck.ModulesList.Count == 0)
                    {
                        AreYouSurePopup popup = PopupController.Instance.ShowAreYouSurePopup().GetComponent<AreYouSurePopup>();
                        popup.ContentString = Strings.Instance.GetString("modules_empty_text");
                        popup.CaptionString = Strings.Instance.GetString("modules_empty_title");
                        // Confirming adds a basic module. The deck is then either still short of
                        // cards, which shows the finish popup, or complete, which goes through
                        // BackButtonClick and saves.
                        popup.YesClick = delegate(AreYouSurePopup thisPopup)
                        {
                            _deckEditor.AddBasicModuleForCurrentDeck();
                            if (CurrentDeck.Count() < Config.Instance.MinCardsInDeckCount)
                            {
                                PopupController.Instance.ShowEditDeckFinishPopup();
                            }
                            else
                            {
                                BackButtonClick();
                            }
                        };
                    }
                    else if (CurrentDeck.Count() < Config.Instance.MinCardsInDeckCount)
                    {
                        PopupController.Instance.ShowEditDeckFinishPopup();
                    }
                    break;
                case DeckScreenStates.SelectHero:
                    BuilderUi.DeckBuilderUiGameObject.GetComponent<Animator>().CrossFade("DeckbuilderDeafult", 0.0f);
                    CurrentDeck = null;
                    UpdateBuilderState(DeckScreenStates.SelectDeck);
                    break;
                case DeckScreenStates.Dispersion:
                    // Switches the fusion toggle off instead of changing the state directly.
                    _builderUi.FusionButton.isOn = false;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Toggles dispersion mode. Leaving it is refused while the config locks the mode;
        /// otherwise it returns to editing when a deck is open, or to the deck list.
        /// </summary>
        public void OpenFusionMode()
        {
            if (CurrentState == DeckScreenStates.Dispersion)
            {
                if (SimpleSingleton<GameConfig>.Instance.BlockExitFromFusionMode) return;
                if (CurrentDeck != null)
                    UpdateBuilderState(DeckScreenStates.ManageDeck);
                else
                    UpdateBuilderState(DeckScreenStates.SelectDeck);
            }
            else
                UpdateBuilderState(DeckScreenStates.Dispersion);
        }

        /// <summary>
        /// Only deck selection and hero selection respond. In hero selection the state switch
        /// happens before the new deck is dropped.
        /// </summary>
        public void Exit()
        {
            switch (CurrentState)
            {
                case DeckScreenStates.SelectDeck:
                    Back();
                    break;
                case DeckScreenStates.SelectHero:
                    UpdateBuilderState(DeckScreenStates.SelectDeck);
                    CurrentDeck = null;
                    break;
            }
        }

        /// <summary>
        /// Walks the faction toggles in child order and, after the one that is on, turns on the
        /// next interactable toggle. Returns true whenever a toggle was on, even if none follows
        /// it. Example: A on, B not interactable, C interactable turns C on.
        /// </summary>
        public bool NextFaction()
        {
            var isCurrent = false;
            for (var i = 0; i < BuilderUi.FactionsFilterGroup.transform.childCount; i++)
            {
                var faction = BuilderUi.FactionsFilterGroup.transform.GetChild(i).gameObject.GetComponent<Toggle>();

                if (isCurrent && faction.IsInteractable())
                {
                    faction.isOn = true;
                    break;
                }

                if (faction.isOn)
                    isCurrent = true;
            }

            return isCurrent;
        }

        /// <summary>
        /// Mirror of NextFaction walking from the last child back. It returns true right after
        /// switching, and true at the end if a toggle was on but nothing before it could be chosen.
        /// </summary>
        public bool PreviousFaction()
        {
            var isCurrent = false;
            for (var i = BuilderUi.FactionsFilterGroup.transform.childCount - 1; i >= 0; i--)
            {
                var faction = BuilderUi.FactionsFilterGroup.transform.GetChild(i).gameObject.GetComponent<Toggle>();

                if (isCurrent && faction.IsInteractable())
                {
                    faction.isOn = true;
                    return true;
                }

                if (faction.isOn)
                    isCurrent = true;
            }

            return isCurrent;
        }

        /// <summary>
        /// Collects owned cards that exist in the card catalogue. With a deck open, only the hero's
        /// faction and Neutral count, except on the deck list where all factions count. A faction
        /// button is enabled when any collected card matches it, ignoring case.
        /// </summary>
        public void UpdateAvailableFactions()
        {
            var playerCardsInCollection = (PlayerCards) SimpleSingleton<GlobalManager>.Instance.Requests["out.mycards"];

            var collectionAvailableCards = new List<CompressedCard>();

            foreach (var availableCard in playerCardsInCollection.CountInCollection)
            {
                var card = AvailableCards.Instance.FindCardById(availableCard.Key);
                if (card != null)
                {
                    bool availableForInterFactionDecks = CurrentDeck == null || card.Faction == CurrentDeck.Hero.Faction || card.Faction == "Neutral";
                    if (availableForInterFactionDecks)
                    {
                        collectionAvailableCards.Add(card);
                    }
                    else if(CurrentState == DeckScreenStates.SelectDeck)
                    {
                        collectionAvailableCards.Add(card);
                    }
                }
            }

            for (int i = 0; i < BuilderUi.FactionToggles.Length; i++)
            {
                FactionFilterButton factionFilterButton = BuilderUi.FactionToggles[i];
                factionFilterButton.Interactable = collectionAvailableCards.Any(s =>
                    s.Faction != null && s.Faction.ToLower() == factionFilterButton.FactionFilterValue.ToLower());
            }

            // If the filter points at a faction the open deck cannot use, it falls back to
            // neutral.
            if (CurrentDeck != null && FactionFilter.Value.ToLower() != CurrentDeck.Hero.Faction.ToLower() && FactionFilter.Value.ToLower() != "neutral")
                FactionFilter.Value = "neutral";
        }

        /// <summary>
        /// Returns true when the tutorial popup is active and any canvas object under the pointer
        /// is on layer 12; the mouse handlers then ignore the press.
        /// </summary>
        bool CheckForTutorialPopups()
        {
            if (TutorialPopup.Instance.IsActive())
            {
                var objects = RaycastUtils.GetRaycastedCanvasObjects(Input.mousePosition);
                foreach (var raycastObject in objects)
                {
                    if (raycastObject.layer == 12)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Starts the long-press timer at 0 even when the ray hits nothing, and remembers the
        /// pressed object so the release can confirm a click.
        /// </summary>
        private void OnLeftMouseButtonDown(Vector2 mousePos)
        {
            if (CheckForTutorialPopups())
            {
                return;
            }

            var ray = BuilderUi.MainCamera.ScreenPointToRay(mousePos);
            _longTapLength = 0;
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 999f))
            {
                _currentVisualCard = hit.collider.gameObject;
            }
        }

        /// <summary>
        /// Always stops the long-press timer. A release after a deck scroll is swallowed once.
        /// Otherwise selection happens only when the ray hits the same object that was pressed, and
        /// only in editing or dispersion.
        /// </summary>
        private void OnLeftMouseButtonUp(Vector2 mousePos)
        {
            if (CheckForTutorialPopups())
            {
                return;
            }

            _longTapLength = -1f;
      
            if (_wasDeckScrolled)
            {
                _wasDeckScrolled = false;
                return;
            }
            var ray = BuilderUi.MainCamera.ScreenPointToRay(mousePos);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 999f))
            {
                var upTarget = hit.collider.gameObject;
                if (upTarget != null && _currentVisualCard == upTarget)
                {
                    switch (CurrentState)
                    {
                        case DeckScreenStates.ManageDeck:
                            _deckEditor.HandleUserSelection(_currentVisualCard);
                            break;
                        case DeckScreenStates.Dispersion:
                            DispersionManager.Instance.HandleUserSelection(_currentVisualCard);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Skips previews while the tutorial popup is active; otherwise previews whatever the main
        /// camera ray hits within 999 units.
        /// </summary>
        private void CheckShowPreview(Vector2 mousePos)
        {
            if (TutorialPopup.Instance.IsActive())
            {
                return;
            }

            var ray = BuilderUi.MainCamera.ScreenPointToRay(mousePos);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 999f))
            {
                ShowPreviewCardByCollider(hit.collider);
            }
        }

        /// <summary>
        /// The item is cast to LongTouchItem; its start position is used rather than the current
        /// one.
        /// </summary>
        private void OnLongTouch(TouchItem item)
        {
            CheckShowPreview((item as LongTouchItem).StartPos);
        }

        private void OnRightMouseButtonDown(Vector2 mousePos)
        {
            CheckShowPreview(mousePos);
        }
                
        /// <summary>
        /// Does nothing outside the deck builder scene. Each frame it reapplies config locks to the
        /// back, fusion and card/module toggles, refreshes button flags, advances the long-press
        /// timer and updates previews and the back caption.
        /// </summary>
        public void UpdateT(float deltaTime)
        {
            if (SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() != "DeckBuilderScene")
                return;

            UpdateButtonsVisibility();

            UpdateButtonsState();

            if(_longTapLength >= 0)
                _longTapLength += deltaTime;

            BuilderUi.FusionButtonToggle.gameObject.SetActive(!SimpleSingleton<GameConfig>.Instance.BlockFusionModeButton);

            // While exiting fusion mode is blocked, the fusion toggle is forced on every frame.
            if (SimpleSingleton<GameConfig>.Instance.BlockExitFromFusionMode)
                BuilderUi.FusionButtonToggle.isOn = true;

            foreach (var toggles in BuilderUi.CardsToggle)
            {
                toggles.GetComponent<Selectable>().interactable = !SimpleSingleton<GameConfig>.Instance.BlockCardModulesToggle;
            }
            UpdateCardPreview();

            UpdateBackButtonCaption();
        }

        /// <summary>
        /// Only ever sets the flag; OnLeftMouseButtonUp clears it on the next release.
        /// </summary>
        private void OnScrollDeck(bool isDeckScrolling)
        {
            if(isDeckScrolling)
                _wasDeckScrolled = true;
        }

        /// <summary>
        /// Lets the card field check whether any popup is on screen.
        /// </summary>
        private bool GetPreviewCardState()
        {
            return PopupsController.Instance.IsAnyPopupsOnScene();
        }
    }
}
