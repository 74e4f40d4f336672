/*
 * Runs the raid screen. Init builds hidden card and module preview objects, wires the buttons and
 * touch handlers, indexes the children of StateObjectsParent by name, subscribes to RaidManager
 * change events and pushes the current cards, map and deck into the views. Each frame, Update
 * works out a scene state from RaidManager's state and the _showMap flag, turns on the child whose
 * name matches that state, then runs a fixed chain of updaters for layout, previews, counters,
 * end-of-raid flow and pinging. Two coroutines share flags: EndGameCoroutine waits on
 * RewardsCoroutine before showing the summary and leaving for HomeScene. OnDestroy relies on the
 * binder that Init stored.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.AssetManagement;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.Scenes;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Friends;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Game.PopupControllers;
using Assets.Scripts.Game.Touches;
using Assets.Scripts.Game.UserStateModification;
using Assets.Scripts.Localization;
using Assets.Scripts.Log;
using Assets.Scripts.Popups;
using Assets.Scripts.Prefabs;
using Assets.Scripts.Raid;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Core.UiInfluence;
using Assets.Scripts.UI.SceneContollers.DeckBuilder;
using Assets.Scripts.UI.SceneContollers.Tutorial;
using Holoville.HOTween;
using UI.SceneContollers.Raid;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.SceneContollers.Raid
{
    public class RaidSceneController : NoSingleton<RaidSceneController>
    {
        /// <summary>
        /// Update matches these names, ignoring case, against the names of StateObjectsParent's
        /// children, so a child must be named after a value to be shown in that state.
        /// </summary>
        public enum RaidSceneState
        {
            Empty,
            HeroSelecting,
            DeckSelecting,
            Map
        }

        public GameObject StateObjectsParent;
        public HeroSelector HeroSelector;
        public CardOrHero[] CardChoices;

        /// <summary>
        /// The new modifier hides an inherited member of the same name. The raycasts in this class
        /// use this field.
        /// </summary>
        public new Camera Camera;

        public RaidMapVisualizer RaidMapVisualizer;

        public GameObject Cards;

        public Text CardsCount;
        public Text HealthCount;

        public GameObject RaidGoToMapObject;
        public GameObject RaidSelectingObject;

        public GameObject RaidWinObject;
        public GameObject RaidLossObject;

        public Toggle ShowCardsToggle;

        public RectTransform SelectDeckCardsParent;
        public RectTransform MapCardsParent;

        /// <summary>
        /// Seconds between RaidPing calls while the raid is Playing.
        /// </summary>
        public const float RAID_PING_TIME = 5.0f;

        /// <summary>
        /// Subscribe runs from Init and from every Update, so this flag keeps the handlers from
        /// being added more than once.
        /// </summary>
        private bool _subscribed;

        /// <summary>
        /// Starts true. GetSceneState clears it whenever the raid is in SelectingDeck, so once play
        /// begins the deck view stays up until GoToMap sets it again.
        /// </summary>
        private bool _showMap = true;

        /// <summary>
        /// Set by EndGameCoroutine while it runs. It stops UpdatePrizes from starting a second copy
        /// and makes Back ignore presses.
        /// </summary>
        private bool _endGameCoroutineInProgress;
        /// <summary>
        /// True while RewardsCoroutine runs. EndGameCoroutine polls it before it moves on.
        /// </summary>
        private bool _rewardsCoroutineInProgress;

        [SerializeField] private RaidDeckInfoVisualizer[] _deckInfoVisualizers;
        [SerializeField] private GameObject _chooseCrewLabel;
        [SerializeField] private GameObject _chooseModulesLabel;

        /// <summary>
        /// Keyed by child GameObject name. Dictionary.Add throws if two children share a name.
        /// </summary>
        private Dictionary<string, GameObject> _stateObjects = new Dictionary<string, GameObject>();

        /// <summary>
        /// Counts down by frame time in PingRaid and is reset to RAID_PING_TIME after each ping.
        /// </summary>
        private float _timeToNextPing = RAID_PING_TIME;

        #region Current card preview & selection

        [SerializeField] private DeckCardsView _deckView;
        [SerializeField] private Button _goToMapButton;
        [SerializeField] private Button _finishDeckCreationButton;
        /// <summary>
        /// How long the primary mouse button has been held. It is compared with TouchController's
        /// long-touch time before a preview opens.
        /// </summary>
        private float _touchTime;
        [SerializeField] private GameObject _cardPreviewAnchor;
        private GameCardPreview _cardPreview;
        private ModuleInfo _moduleInfo;
        private Tweener _currentTweener;
        /// <summary>
        /// Set through the OnScrollDeck callback that the deck view receives. While true, the
        /// previews are hidden.
        /// </summary>
        private bool _isDeckScrolling;
        private IUserActionsBinder _userActionsBinder;

        #endregion

        public void Init(IUserActionsBinder userActionsBinder)
        {
            // preview card
            var card = Instantiate(Resources.Load("CardsAndUnits/CardPrefab")) as GameObject;
            // The card preview sits under the deck view with unit scale and zero offset. It starts
            // active and is hidden on the first Update that sees no press.
            card.transform.parent = _deckView.transform;
            card.transform.localScale = Vector3.one;
            card.transform.localPosition = Vector3.zero;

            _cardPreview = card.GetComponent<GameCardPreview>();
            _cardPreview.ConvertToPreview();

            // The module preview is created hidden. UpdateCardPreview shows it only after a long
            // press on a GameAbility.
            _moduleInfo = Instantiate(PrefabUtils.LoadModulePrefab()).GetComponent<ModuleInfo>();
            _moduleInfo.ConvertToPreview();
            _moduleInfo.gameObject.SetActive(false);

            _userActionsBinder = userActionsBinder;

            // The go-to-map button only sets _showMap. The next Update then picks the Map state if
            // the raid is Playing or Finished.
            userActionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(_goToMapButton),
                delegate
                {
                    GoToMap();
                });

            // Finishing the deck needs confirmation. Only the Yes handler of the popup calls
            // RaidFinalizeChoice.
            userActionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(_finishDeckCreationButton),
                delegate
                {
                    var popup = SimpleSingleton<PopupController>.Instance.ShowAreYouSurePopup().GetComponent<AreYouSurePopup>();
                    popup.ContentString = LocalizationHelper.GetString("end_deck_creation_confirmation", CaseTranslator.Case.AsIs);
                    popup.YesClick = delegate { SimpleSingleton<RaidManager>.Instance.RaidFinalizeChoice(); };
                });

            // Both listeners are removed in OnDestroy through the same stored binder.
            userActionsBinder.TouchController.AddListener(ScTouchType.SingleTouch, OnTouch);
            userActionsBinder.TouchController.AddListener(ScTouchType.LongTouch, OnLongTouch);
			
            // Each child of StateObjectsParent is registered for Update's name matching. Children
            // that carry a BaseRaidTab also get the binder.
            for (int i = 0; i < StateObjectsParent.transform.childCount; ++i)
            {
                GameObject childGameObject = StateObjectsParent.transform.GetChild(i).gameObject;

                _stateObjects.Add(childGameObject.name, childGameObject);

				BaseRaidTab tab = childGameObject.GetComponent<BaseRaidTab>();
				if (tab != null)
				{
					tab.Init(userActionsBinder);
				}
            }

            if (CardChoices != null)
            {
                foreach (CardOrHero cardOrHero in CardChoices)
                {
                    cardOrHero.Init(userActionsBinder);
                }
            }

            RaidMapVisualizer.Init(userActionsBinder);

            // Subscribing before the three initial pushes below means a change raised after Init
            // still reaches the handlers.
            Subscribe();

            _deckView.Init(userActionsBinder, OnScrollDeck);
            _deckView.Show();

            // These are the same handlers the events call. DeckChanged gets initialize=true here,
            // so the first load uses HumaniseModules, not ShowScanline.
            CardsChanged(SimpleSingleton<RaidManager>.Instance.Cards);
            MapChanged(SimpleSingleton<RaidManager>.Instance.Map);
            DeckChanged(SimpleSingleton<RaidManager>.Instance.Deck, true);

            // If the map still holds unclaimed current or bonus rewards when the scene opens, the
            // reward popups are played at once. The flag is set first so EndGameCoroutine waits
            // for them.
            if (SimpleSingleton<RaidManager>.Instance.Map != null)
            {
                var currentRewards = SimpleSingleton<RaidManager>.Instance.Map.CurrentReward;
                var bonusRewards = SimpleSingleton<RaidManager>.Instance.Map.BonusReward;
                if ((currentRewards != null && currentRewards.AnyRewards())
                    || (bonusRewards != null && bonusRewards.AnyRewards()))
                {
                    _rewardsCoroutineInProgress = true;
                    StartCoroutine(RewardsCoroutine(currentRewards, bonusRewards));
                }
            }

            // Calling Update right away applies the state objects, counters and buttons now,
            // instead of waiting for Unity's next frame.
            Update();
        }

        /// <summary>
        /// The sequence is: an optional "planet captured" text, the prizes popup, reward
        /// animations, the planet-captured popup, then claiming the map rewards. EndGameCoroutine
        /// calls this with planetCaptured=false and null rewards, so only the bonus part plays.
        /// </summary>
        private IEnumerator RewardsCoroutine(RewardCollection rewards, RewardCollection bonusRewards, bool planetCaptured = true)
        {
            if (planetCaptured)
            {
                UnitySingleton<UserStateModificationItemsStorage>.Instance.AddItem(new TextModificationItem(LocalizationHelper.GetString("planet_captured", CaseTranslator.Case.Upper)));
            }

                // Выдаем награду за планету
            SimpleSingleton<PopupController>.Instance.ShowPrizesPopup();
            
            // This waits until PopupController has no popups at all, not only the prizes popup, so
            // any other open popup also delays the next step.
            while (SimpleSingleton<PopupController>.Instance.Count > 0)
            {
                yield return null;
            }

            // Reward animations are queued only after the prizes popup has closed.
            if (rewards != null && rewards.AnyRewards())
            {
                rewards.AddRewardsAnimations();
            }

            if (bonusRewards != null && bonusRewards.AnyRewards())
            {
                UnitySingleton<UserStateModificationItemsStorage>.Instance.AddItem(new AdditionalRewardsModificationItem());
                bonusRewards.AddRewardsAnimations();
            }

                // Показываем попап одной из планет
            SimpleSingleton<PopupController>.Instance.ShowPlanetCapturedPopup(rewards, bonusRewards);
            while (SimpleSingleton<PopupController>.Instance.Count > 0)
            {
                yield return null;
            }

            // The map is checked again because it may have been replaced or cleared while the
            // popups were open.
            if (SimpleSingleton<RaidManager>.Instance.Map != null)
            {
                SimpleSingleton<RaidManager>.Instance.Map.ClaimCurrentRewards();
                SimpleSingleton<RaidManager>.Instance.Map.ClaimBonusRewards();
            }

            // Clearing the flag lets a waiting EndGameCoroutine continue.
            _rewardsCoroutineInProgress = false;
        }

        /// <summary>
        /// HeroSelector gets an array copy of the list. Each CardChoices slot i shows cards[i] and
        /// is hidden when the list is null, too short or holds null there. For example, with 3
        /// slots and 2 cards, slots 0 and 1 update and slot 2 is hidden.
        /// </summary>
        public void CardsChanged(List<IResponse> cards)
        {
            if (cards != null)
            {
                HeroSelector.Cards = cards.ToArray();
            }
            else
            {
                HeroSelector.Cards = null;
            }

            for (int i = 0; i < CardChoices.Length; i++)
            {
                CardOrHero cardOrHero = CardChoices[i];

                if (cards == null || cards.Count <= i || cards[i] == null)
                {
                    cardOrHero.gameObject.SetActive(false);
                }
                else
                {
                    cardOrHero.gameObject.SetActive(true);
                    cardOrHero.UpdateResponse(cards[i]);
                }
            }
        }

        /// <summary>
        /// This overload is the one subscribed to RaidManager.DeckChanged, so every change after
        /// Init loads with ShowScanline.
        /// </summary>
        public void DeckChanged(Deck deck)
        {
            DeckChanged(deck, false);
        }

        public void DeckChanged(Deck deck, bool initialize)
        {
            if (_deckInfoVisualizers != null)
            {
                foreach (RaidDeckInfoVisualizer item in _deckInfoVisualizers)
                {
                    item.UpdateDeck(deck);
                }
            }

            // HumaniseModules is used only when the call comes from Init. Every other call uses
            // ShowScanline.
            _deckView.LoadDeck(deck, initialize? LoadDeckBehaviour.HumaniseModules : LoadDeckBehaviour.ShowScanline);
        }

        public void MapChanged(RaidMap map)
        {
            RaidMapVisualizer.UpdateMap(map);
        }

        private void Subscribe()
        {
            if (_subscribed)
            {
                return;
            }

            _subscribed = true;

            SimpleSingleton<RaidManager>.Instance.CardsChanged += CardsChanged;
            SimpleSingleton<RaidManager>.Instance.MapChanged += MapChanged;
            SimpleSingleton<RaidManager>.Instance.DeckChanged += DeckChanged;
        }

        /// <summary>
        /// Unsubscribe does not reset _subscribed. Removing a handler that was never added is a
        /// no-op for C# events.
        /// </summary>
        private void Unsubscribe()
        {
            SimpleSingleton<RaidManager>.Instance.CardsChanged -= CardsChanged;
            SimpleSingleton<RaidManager>.Instance.MapChanged -= MapChanged;
            SimpleSingleton<RaidManager>.Instance.DeckChanged -= DeckChanged;
        }

        public void OnDestroy()
        {
            Unsubscribe();

            _userActionsBinder.TouchController.RemoveListener(ScTouchType.SingleTouch, OnTouch);
            _userActionsBinder.TouchController.RemoveListener(ScTouchType.LongTouch, OnLongTouch);
        }

        /// <summary>
        /// This is called many times per frame, from Update once per state object and from
        /// UpdateCards. It has a side effect: SelectingDeck clears _showMap. Playing and Finished
        /// give Map or DeckSelecting by _showMap. SelectingDeck gives Empty without cards,
        /// otherwise HeroSelecting or DeckSelecting by SelectingHero. Any other raid state gives
        /// Empty.
        /// </summary>
        public RaidSceneState GetSceneState()
        {
            switch (SimpleSingleton<RaidManager>.Instance.CurrentState)
            {
                case RaidState.Playing:
                case RaidState.Finished:
                {
                    // Если мы только-только перешли с экрана выбора колоды, то показываем его. Если нет, то карту.
                    if (_showMap)
                    {
                        return RaidSceneState.Map;
                    }
                    else
                    {
                        return RaidSceneState.DeckSelecting;
                    }
                }

                case RaidState.SelectingDeck:
                {
                    _showMap = false;

                    if (SimpleSingleton<RaidManager>.Instance.Cards != null)
                    {
                        return SimpleSingleton<RaidManager>.Instance.SelectingHero ? RaidSceneState.HeroSelecting : RaidSceneState.DeckSelecting;
                    }
                    else
                    {
                        return RaidSceneState.Empty;
                    }
                }
                default:
                    return RaidSceneState.Empty;
            }
        }

        public void Update()
        {
            foreach (var item in _stateObjects)
            {
                // The comparison ignores case, so a child named "map" or "Map" is active in the
                // Map state. If no child matches the state, all of them are turned off.
                if (item.Key.ToLower() == GetSceneState().ToString().ToLower())
                {
                    item.Value.SetActive(true);
                }
                else
                {
                    item.Value.SetActive(false);
                }
            }

            Subscribe();

            // These run in this order every frame after the state objects are set. UpdatePrizes
            // and UpdateStartRaidState may start a scene change partway through the chain.
            UpdateCards();
            UpdateTouchTime();
            UpdateCardPreview();
            UpdateCardBalance();
            UpdateMapState();
            UpdatePrizes();
            PingRaid();
            UpdateStartRaidState();
            UpdateDeckCreationButton();
            UpdateCaptions();
        }

        private void UpdateCaptions()
        {
            // isCrewChoosing is true only when a deck exists with fewer than 3 modules. For
            // example, 2 modules show _chooseModulesLabel and hide _chooseCrewLabel. With no deck,
            // or with 3 or more modules, the crew label shows instead.
            bool isCrewChoosing = SimpleSingleton<RaidManager>.Instance.Deck != null && SimpleSingleton<RaidManager>.Instance.Deck.ModulesList.Count < 3;

            if (_chooseCrewLabel != null)
            {
                _chooseCrewLabel.gameObject.SetActive(!isCrewChoosing);
            }
            
            if (_chooseModulesLabel != null)
            {
                _chooseModulesLabel.gameObject.SetActive(isCrewChoosing);
            }
        }

        private void UpdateDeckCreationButton()
        {
            // The button shows only while the raid is still in SelectingDeck and RaidManager says
            // the deck can be finished.
            _finishDeckCreationButton.gameObject.SetActive(SimpleSingleton<RaidManager>.Instance.IsDeckCreationCanBeFinished && SimpleSingleton<RaidManager>.Instance.CurrentState == RaidState.SelectingDeck);
        }

        private void UpdateStartRaidState()
        {
            // This reads the stored "out.startraid" request. Resetting IsError means one failed
            // start sends the player to HomeScene once, not on every later frame.
            var response = (StartRaidResponse)SimpleSingleton<GlobalManager>.Instance.Requests["out.startraid"];
            if (response.IsError)
            {
                response.IsError = false;
                UnitySingleton<SceneLoader>.Instance.GoToNextScene("HomeScene");
            }
        }

        private void UpdateCards()
        {
            RaidSceneState state = GetSceneState();
            // The card strip shows while the deck is being picked, or on the map when
            // ShowCardsToggle is on. It is hidden in Empty and HeroSelecting.
            bool activeSelf = state == RaidSceneState.DeckSelecting || (state == RaidSceneState.Map && ShowCardsToggle.isOn);
            if (Cards.gameObject.activeSelf != activeSelf)
            {
                Cards.gameObject.SetActive(activeSelf);
            }

            // Every state except DeckSelecting reparents the cards under MapCardsParent. The
            // equality checks avoid calling SetActive and reparenting every frame.
            RectTransform cardParent = (state == RaidSceneState.DeckSelecting) ? SelectDeckCardsParent : MapCardsParent;

            if (Cards.transform.parent != cardParent)
            {
                Cards.transform.parent = cardParent;
            }
        }

        private void UpdateMapState()
        {
            // The go-to-map object shows only while Playing with the deck view up.
            // RaidSelectingObject takes the opposite value, so exactly one of the two is active.
            RaidGoToMapObject.gameObject.SetActive(SimpleSingleton<RaidManager>.Instance.CurrentState == RaidState.Playing && !_showMap);
            RaidSelectingObject.gameObject.SetActive(!RaidGoToMapObject.gameObject.activeSelf);
        }

        /// <summary>
        /// This picks the stored "raidwin" or "raidloss" request by RaidWin. It plays the request's
        /// CurrentReward as bonus rewards without the planet text, waits for that and for all
        /// popups to close, then shows the summary if TotalReward is set. Afterwards it resets the
        /// raid to NotStarted and loads HomeScene.
        /// </summary>
        private IEnumerator EndGameCoroutine()
        {
            _endGameCoroutineInProgress = true;

            RewardCollection bonusRewards = null;
            if (SimpleSingleton<RaidManager>.Instance.RaidWin)
            {
                bonusRewards = ((RaidWin)SimpleSingleton<GlobalManager>.Instance.Requests["raidwin"]).CurrentReward;
            }
            else
            {
                bonusRewards = ((RaidLoss)SimpleSingleton<GlobalManager>.Instance.Requests["raidloss"]).CurrentReward;
            }

            if (bonusRewards != null && bonusRewards.AnyRewards())
            {
                _rewardsCoroutineInProgress = true;
                StartCoroutine(RewardsCoroutine(null, bonusRewards, false));
            }

            // This also waits on a RewardsCoroutine started by Init, because both use the same
            // flag.
            while (_rewardsCoroutineInProgress)
            {
                yield return null;
            }
            
            while (SimpleSingleton<PopupController>.Instance.Count > 0)
            {
                yield return null;
            }

            RewardCollection rewards = null;
            if (SimpleSingleton<RaidManager>.Instance.RaidWin)
            {
                rewards = ((RaidWin)SimpleSingleton<GlobalManager>.Instance.Requests["raidwin"]).TotalReward;
            }
            else
            {
                rewards = ((RaidLoss)SimpleSingleton<GlobalManager>.Instance.Requests["raidloss"]).TotalReward;
            }

            if (rewards != null)
            {
                SimpleSingleton<PopupController>.Instance.ShowRaidSummaryPopup();
            }

            while (SimpleSingleton<PopupController>.Instance.Count > 0)
            {
                yield return null;
            }

            // The flag is cleared before the scene load, and the state leaves Finished, so
            // UpdatePrizes will not start this coroutine again.
            SimpleSingleton<RaidManager>.Instance.CurrentState = RaidState.NotStarted;
            _endGameCoroutineInProgress = false;
            UnitySingleton<SceneLoader>.Instance.GoToNextScene("HomeScene");
        }

        private void UpdatePrizes()
        {
            // Unknown keeps requesting HomeScene on every frame until the scene changes.
            if (SimpleSingleton<RaidManager>.Instance.CurrentState == RaidState.Unknown)
            {
                UnitySingleton<SceneLoader>.Instance.GoToNextScene("HomeScene");
            }

            // StartCoroutine runs EndGameCoroutine up to its first yield at once, so the
            // in-progress flag is already set before the next frame checks it.
            if (SimpleSingleton<RaidManager>.Instance.CurrentState == RaidState.Finished && !_endGameCoroutineInProgress)
            {
                StartCoroutine(EndGameCoroutine());
            }
        }

        private void UpdateCardBalance()
        {
            if (SimpleSingleton<RaidManager>.Instance.Deck != null)
            {
                // Both texts come from Deck.Count(). For example, a 12-card deck with a limit of
                // 30 shows "12/30" and health "12". Without a deck they show "0/limit" and "0".
                CardsCount.text = string.Empty + SimpleSingleton<RaidManager>.Instance.Deck.Count() + "/" + Config.Instance.MaxCardsInDeckCount;
                HealthCount.text = SimpleSingleton<RaidManager>.Instance.Deck.Count() + string.Empty;
            }
            else
            {
                CardsCount.text = "0/" + Config.Instance.MaxCardsInDeckCount;
                HealthCount.text = "0";
            }
        }

        private void PingRaid()
        {
            if (SimpleSingleton<RaidManager>.Instance.CurrentState == RaidState.Playing)
            {
                // The countdown only advances while Playing and while RaidScene or GameScene is
                // loaded. It pauses, without resetting, at other times. At 60 frames per second a
                // ping goes out about every 300 frames.
                if (SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() == "RaidScene"
                    || SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() == "GameScene")
                {
                    _timeToNextPing -= Time.deltaTime;
                    if (_timeToNextPing <= 0)
                    {
                        _timeToNextPing = RAID_PING_TIME;
                        SimpleSingleton<RaidManager>.Instance.RaidPing();
                    }
                }
            }
        }

        private void OnTouch(TouchItem touchItem)
        {
            // The ray comes from Input.mousePosition, not from touchItem. It reaches 2000 units
            // from this controller's Camera.
            Ray ray = Camera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit, 2000))
            {
                ScLogger.E(hit.collider.gameObject.name, ScLogger.ModuleType.Unity);
                // The hero, card and module checks are separate. A collider with more than one of
                // these components sends one RaidMakeChoice for each, using the hero's UniqueId or
                // the card's or skill's StringId.
                HeroVisualizer hero = hit.collider.GetComponent<HeroVisualizer>();
                if (hero != null)
                {
                    SimpleSingleton<RaidManager>.Instance.RaidMakeChoice(hero.Hero.UniqueId);
                }
                GameCard card = hit.collider.GetComponent<GameCard>();
                if (card != null)
                {
                    SimpleSingleton<RaidManager>.Instance.RaidMakeChoice(card.Card.StringId);
                }
                ModuleInfo module = hit.collider.GetComponent<ModuleInfo>();
                if (module != null)
                {
                    SimpleSingleton<RaidManager>.Instance.RaidMakeChoice(module.HeroSkill.StringId);
                }
            }
        }

        private void OnLongTouch(TouchItem touchItem)
        {
            Ray ray = Camera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit, 2000))
            {
                // A long press on a card or module opens the preview popup for its card or
                // HeroSkill. Both popups open if the collider has both components.
                GameCard card = hit.collider.GetComponent<GameCard>();
                if (card != null)
                {
                    DeckCardPreviewPopupController.ShowPopup(card.Card);
                }
                ModuleInfo module = hit.collider.GetComponent<ModuleInfo>();
                if (module != null)
                {
                    DeckCardPreviewPopupController.ShowPopup(module.HeroSkill);
                }
            }
        }

        public void HidePlanetDescription()
        {
            // The chosen system is cleared only while the map is shown.
            if (RaidMapVisualizer != null && _showMap)
            {
                RaidMapVisualizer.SetChosenSystem(null);
            }
        }

        public void Start()
        {
            // The explanation popup opens once per session on entry, only during hero selection,
            // only when no other popup is open and only if the player has not opted out.
            if (SimpleSingleton<PopupController>.Instance.Count == 0 
                && !RaidExplanationPopup.ShownThisSession 
                && !RaidExplanationPopup.DontShowAgain 
                && SimpleSingleton<RaidManager>.Instance.CurrentState == RaidState.SelectingDeck 
                && SimpleSingleton<RaidManager>.Instance.SelectingHero)
            {
                SimpleSingleton<PopupController>.Instance.ShowRaidExplanationPopup();
            }
        }

        #region Buttons handling

        public void GoToMap()
        {
            _showMap = true;
        }

        /// <summary>
        /// Presses are ignored during the end-of-raid flow. While Playing with the map shown, Back
        /// returns to the deck view. Otherwise, including from the deck view or in Finished, it
        /// leaves for HomeScene.
        /// </summary>
        public void Back()
        {
            if (_endGameCoroutineInProgress)
            {
                return;
            }

            if (_showMap && SimpleSingleton<RaidManager>.Instance.CurrentState == RaidState.Playing)
            {
                _showMap = false;
            }
            else
            {
                UnitySingleton<SceneLoader>.Instance.GoToNextScene("HomeScene");
            }
        }

        #endregion

        #region Card preview handling

        private void UpdateTouchTime()
        {
            // The hold time builds up while the button is down and drops to zero on the release
            // frame. A press therefore has to last TimeOfLongTouch before any preview opens.
            if (Input.GetMouseButton(0))
            {
                _touchTime += Time.deltaTime;
            }

            if (Input.GetMouseButtonUp(0))
            {
                _touchTime = 0;               
            }
        }
			
        private void UpdateCardPreview()
        {
            // The preview logic stops entirely while PopupsController has any popup open, and
            // leaves the previews as they are.
            if (_cardPreview == null || UnitySingleton<PopupsController>.Instance.GetPopupsCount() > 0)
            {
                return;
            }

            // Scrolling the deck or releasing the press hides both previews.
            if (_isDeckScrolling || !Input.GetMouseButton(0))
            {
                if (_cardPreview.gameObject.activeInHierarchy)
                {
                    _cardPreview.gameObject.SetActive(false);
                }
                if (_moduleInfo.gameObject.activeInHierarchy)
                {
                    _moduleInfo.gameObject.SetActive(false);
                }
                return;
            }

            var ray = Camera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit, 2000))
            {
                CreateCardButton hitCreateCardButton = hit.collider.gameObject.GetComponent<CreateCardButton>();
                if (hitCreateCardButton != null && hitCreateCardButton.CurrentCard != null)
                {
                    // The card preview is rebuilt only for a different card, or when it is hidden.
                    // A held press on the same card leaves it and its tween alone.
                    if (_cardPreview.Card == null || _cardPreview.Card.Id != hitCreateCardButton.CurrentCard.Id || !_cardPreview.gameObject.activeSelf)
                    {
                        if (_touchTime >= TouchController.Instance.TimeOfLongTouch)
                        {
                            _cardPreview.gameObject.SetActive(true);

                            _cardPreview.InitCard(Card.FromCompressedCard(hitCreateCardButton.CurrentCard));
                            var rootTransform = _cardPreview.transform.parent;
                            // Parenting to the button with a (450, 0, 0) offset places the preview
                            // beside it. Assigning transform.parent then keeps the world position,
                            // which turns that offset into the root's local space.
                            _cardPreview.transform.SetParent(hitCreateCardButton.transform, false);
                            _cardPreview.transform.localPosition = new Vector3(450, 0, 0);
                            _cardPreview.transform.parent = rootTransform;

                            // The y value is clamped to the range -290 to 420 in root space, and z
                            // is set to -100.
                            if (_cardPreview.transform.localPosition.y > 420)
                            {
                                _cardPreview.transform.localPosition = new Vector3(_cardPreview.transform.localPosition.x, 420, _cardPreview.transform.localPosition.z);
                            }

                            if (_cardPreview.transform.localPosition.y < -290)
                            {
                                _cardPreview.transform.localPosition = new Vector3(_cardPreview.transform.localPosition.x, -290, _cardPreview.transform.localPosition.z);
                            }

                            _cardPreview.transform.localPosition = new Vector3(_cardPreview.transform.localPosition.x, _cardPreview.transform.localPosition.y, -100);

                            // One tweener is shared by both previews. Starting one kills the
                            // other's running scale animation.
                            if (_currentTweener != null)
                            {
                                _currentTweener.Kill();
                                _currentTweener = null;
                            }

                            _cardPreview.GetComponent<GameCompositeCard>().Card.ActiveEffect.ActivateFactionGlow(hitCreateCardButton.CurrentCard.Faction);

                            // When an anchor is set, it overrides the computed position and the
                            // preview sits at the anchor's origin.
                            if (_cardPreviewAnchor != null)
                            {
                                _cardPreview.transform.SetParent(_cardPreviewAnchor.transform, false);
                                _cardPreview.transform.localPosition = new Vector3(0, 0, 0);
                            }

                            _cardPreview.transform.localScale = new Vector3(0, 0, 0);
                            // The preview grows from zero to full scale over 0.15 seconds.
                            _currentTweener = HOTween.To(_cardPreview.transform, 0.15f, "localScale", new Vector3(1, 1, 1), true, EaseType.EaseOutSine, 0);
                        }
                    }
                }
                else
                {
                    // A hit on anything without a CreateCardButton holding a card hides the card
                    // preview.
                    _cardPreview.gameObject.SetActive(false);
                }
                var hitModuleObjectInfo = hit.collider.gameObject.GetComponent<GameAbility>();
                if (hitModuleObjectInfo != null && hitModuleObjectInfo.Skill != null)
                {
                    // The module preview follows the same rules as the card preview, with these
                    // differences. It sits 550 units below the hit ability. It is reparented under
                    // the card preview's current parent. It scales up to 2, not 1.
                    if (_moduleInfo.HeroSkill == null || _moduleInfo.HeroSkill.Id != hitModuleObjectInfo.Skill.Id || !_moduleInfo.gameObject.activeSelf)
                    {
                        if (_touchTime >= TouchController.Instance.TimeOfLongTouch)
                        {
                            _moduleInfo.gameObject.SetActive(true);

                            _moduleInfo.UpdateModuleInfo(hitModuleObjectInfo.Skill);
                            var rootTransform = _cardPreview.transform.parent;
                            _moduleInfo.transform.SetParent(hitModuleObjectInfo.transform, false);
                            _moduleInfo.transform.localPosition = new Vector3(0, -550, 0);
                            _moduleInfo.transform.parent = rootTransform;

                            if (_moduleInfo.transform.localPosition.y > 420)
                            {
                                _moduleInfo.transform.localPosition = new Vector3(_moduleInfo.transform.localPosition.x, 420, _moduleInfo.transform.localPosition.z);
                            }

                            if (_moduleInfo.transform.localPosition.y < -290)
                            {
                                _moduleInfo.transform.localPosition = new Vector3(_moduleInfo.transform.localPosition.x, -290, _moduleInfo.transform.localPosition.z);
                            }

                            _moduleInfo.transform.localPosition = new Vector3(_moduleInfo.transform.localPosition.x, _moduleInfo.transform.localPosition.y, -100);

                            if (_currentTweener != null)
                            {
                                _currentTweener.Kill();
                                _currentTweener = null;
                            }

                            if (_cardPreviewAnchor != null)
                            {
                                _moduleInfo.transform.SetParent(_cardPreviewAnchor.transform, false);
                                _moduleInfo.transform.localPosition = new Vector3(0, 0, 0);
                            }

                            _moduleInfo.transform.localScale = new Vector3(0, 0, 0);
                            _currentTweener = HOTween.To(_moduleInfo.transform, 0.15f, "localScale", new Vector3(2, 2, 2), true, EaseType.EaseOutSine, 0);
                        }
                    }
                }
                else
                {
                    // A hit on anything without a GameAbility skill hides the module preview. A
                    // raycast that hits nothing hides both previews.
                    _moduleInfo.gameObject.SetActive(false);
                }
            }
            else
            {
                _cardPreview.gameObject.SetActive(false);
                _moduleInfo.gameObject.SetActive(false);
            }
        }
        #endregion

        private void OnScrollDeck(bool isDeckScrolling)
        {
            // The deck view calls this with its scrolling state. UpdateCardPreview reads it each
            // frame.
            _isDeckScrolling = isDeckScrolling;
        }
    }
}
