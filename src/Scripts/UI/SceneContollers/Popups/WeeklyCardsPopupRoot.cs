/*
 * Builds the popup screens. These include a weekly card-offer shop whose offer tiles show price,
 * time left and purchase state, a shared popup base that closes on Escape or a press outside, a
 * stack marker for pseudo-popups, and a yes/no/cancel base with hooks. WeeklyCardsPopupRoot loads
 * offers from CardOffersContainer and spawns one CardOfferVisualizer per offer. It rebuilds them
 * all whenever an OffersUpdated event arrives. A single PopupState value switches between tooltip,
 * cards and preview blocks and drives a tip animation. Each visualizer refreshes itself every
 * frame from its CardOffer, and its purchase button sends a buy request through the main menu
 * connection.
 */
using Assets.Scripts.AssetManagement;
using Assets.Scripts.Engine;
using static Assets.Scripts.Engine.CaseTranslator;
using Assets.Scripts.Events;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Data.Shop;
using Assets.Scripts.Game.Touches;
using Assets.Scripts.Localization;
using Assets.Scripts.Popups;
using Assets.Scripts.Prefabs;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Core.PremadeAnimations;
using Assets.Scripts.UI.Core.Stacking;
using Assets.Scripts.UI.SceneContollers.Core;
using Assets.Scripts.Utils;
using Holoville.HOTween;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using InputHandlers = Assets.Scripts.Engine.InputHandlers;
using UiInfluence = Assets.Scripts.UI.Core.UiInfluence;

namespace Assets.Scripts.UI.SceneContollers.Popups
{
    /// <summary>
    /// One shop tile for a single CardOffer. Call Init once to bind its buttons and UpdateInfo to
    /// attach an offer; until an offer is set, the per-frame refresh does nothing.
    /// </summary>
    public class CardOfferVisualizer : MonoBehaviour
    {
        [SerializeField]
        private RectTransform _cardAnchor;
        [SerializeField]
        private Button _purchaseButton;
        [SerializeField]
        private Button _boughtButton;
        [SerializeField]
        private Button _cardButton;
        [SerializeField]
        private Text _daysLeftText;
        [SerializeField]
        private Text _purchaseText;
        [SerializeField]
        private Text _numberLeftText;
        [SerializeField]
        private Text _timeLeftText;
        [SerializeField]
        private Text _descriptionText;

        [SerializeField]
        private GameObject _tacticGlow;
        [SerializeField]
        private GameObject _unitGlow;
        /// <summary>
        /// When set, the price label gets a "CR " prefix, so a price of 150 reads "CR 150".
        /// </summary>
        [SerializeField]
        private bool _addCRToPrice;

        /// <summary>
        /// The displayed offer. Null means the tile is not yet filled.
        /// </summary>
        private CardOffer _cardOffer;
        /// <summary>
        /// Card object spawned under _cardAnchor. It is destroyed and replaced only when the
        /// looked-up card instance changes.
        /// </summary>
        private GameObject _cardGameObject;
        /// <summary>
        /// Last card shown, compared by reference so the card object is not rebuilt every frame.
        /// </summary>
        private ICard _currentCard;
        private Action _cardClickAction;

        /// <summary>
        /// Images of the FakeCardRenderer children of the current card object, used as a grey
        /// overlay when the offer can no longer be bought.
        /// </summary>
        private List<Image> _fakeRenderers = new List<Image>();

        /// <summary>
        /// Overrides the listeners on the binder for the card and purchase buttons; without this
        /// call neither button reacts.
        /// </summary>
        public void Init(IUserActionsBinder actionsBinder)
        {
            actionsBinder.OverrideUiInfluenceListener(new UiInfluence.ButtonPressedUiInfluence(_cardButton), DoWhenCardButtonClicked);
            actionsBinder.OverrideUiInfluenceListener(new UiInfluence.ButtonPressedUiInfluence(_purchaseButton), DoWhenPurchaseButtonClicked);
        }

        /// <summary>
        /// Forwards a card click to the action set by SetCardClickAction. If none was set, the
        /// click is ignored.
        /// </summary>
        private void DoWhenCardButtonClicked()
        {
            if (_cardClickAction != null)
            {
                _cardClickAction();
            }
        }

        /// <summary>
        /// Marks the offer through the container before sending the buy request, then records a new
        /// active transaction and shows the in-progress popup. The request is keyed by both the
        /// item id and the offer id.
        /// </summary>
        private void DoPurchase()
        {
            CardOffersContainer.Instance.MarkOfferAsNonPurchasable(_cardOffer);
            SimpleSingleton<Steam.ActiveTransactions>.Instance.ActiveTransaction = new Steam.Transaction();
            PopupController.Instance.ShowPurchaseInProgress();
            MainMenuManager.Instance.ConnectionHandler.BuyOffer(_cardOffer.ItemId, _cardOffer.OfferId);
        }

        /// <summary>
        /// If the player already owns as many copies as the card allows, asks for confirmation
        /// first; otherwise buys straight away.
        /// </summary>
        private void DoWhenPurchaseButtonClicked()
        {
            ICard card = CardUtils.FindCardById(_cardOffer.CardUid);

            if (card.CountInUserCollection >= card.MaxCount)
            {
                AreYouSurePopup areYouSurePopup = PopupController.Instance.ShowAreYouSurePopup().GetComponent<AreYouSurePopup>();

                // Only limits of 1 and 2 get a specific message; any other limit leaves the
                // popup's content as it was.
                if (card.MaxCount == 1)
                {
                    areYouSurePopup.ContentString = LocalizationHelper.GetString("live_ops_max_cards_1", Case.AsIs);
                }

                else if (card.MaxCount == 2)
                {
                    areYouSurePopup.ContentString = LocalizationHelper.GetString("live_ops_max_cards_2", Case.AsIs);
                }

                // The purchase runs only if the player confirms; declining does nothing here.
                areYouSurePopup.YesClick = delegate 
                {
                    DoPurchase();
                };
            }

            else
            {
                DoPurchase();
            }
        }
        
        /// <summary>
        /// Stores the action run when the card itself is clicked.
        /// </summary>
        public void SetCardClickAction(Action cardClickAction)
        {
            _cardClickAction = cardClickAction;
        }

        /// <summary>
        /// Replaces the offer and refreshes at once rather than waiting for the next frame.
        /// </summary>
        public void UpdateInfo(CardOffer cardOffer)
        {
            _cardOffer = cardOffer;
            Update();
        }

        /// <summary>
        /// Unity calls this every frame, and UpdateInfo calls it too, so the labels, overlay and
        /// button state follow changes in time left, purchasability and the credit budget without
        /// any event. Optional labels and glows are checked for null so prefabs may leave them out.
        /// </summary>
        public void Update()
        {
            if (_cardOffer != null)
            {
                CardOffer.TimeConverter timeLeft = _cardOffer.TimeLeft;

                if (_numberLeftText != null)
                {
                    _numberLeftText.text = string.Empty + timeLeft.ClosestTimeTypeCount;
                }

                if (_daysLeftText != null)
                {
                    // The localization key is the time-unit enum name followed by "_left",
                    // upper-cased for display.
                    _daysLeftText.text = LocalizationHelper.GetString(timeLeft.ClosestTimeType.ToString() + "_left", Case.Upper);
                }

                if (_timeLeftText != null)
                {
                    _timeLeftText.text = timeLeft.FormattedTimeStringWithHours;
                }

                _purchaseText.text = (_addCRToPrice ? "CR " : string.Empty) + _cardOffer.Price + string.Empty;

                if (_descriptionText != null)
                {
                    string description = StringUtils.FixJpnString(Strings.Instance.GetString(_cardOffer.LongDescriptionKey));
                    _descriptionText.text = description;
                }

                ICard card = CardUtils.FindCardById(_cardOffer.CardUid);

                // The card object is rebuilt only when a different card is found; a null lookup
                // keeps the previous card on screen.
                if (card != null && card != _currentCard)
                {
                    _currentCard = card;

                    if (_cardGameObject != null)
                    {
                        // Destroyed immediately so the old card is gone before the new one is
                        // parented to the same anchor.
                        DestroyImmediate(_cardGameObject);
                    }

                    Transform xCardTransform = PrefabUtils.CreateCanvasCard(card).transform;
                    xCardTransform.SetParent(_cardAnchor, false);
                    xCardTransform.transform.localScale = new Vector3(1f, 1f, 1f);
                    _cardGameObject = xCardTransform.gameObject;

                    _fakeRenderers.Clear();
                    foreach (var item in xCardTransform.GetComponentsInChildren<FakeCardRenderer>())
                    {
                        _fakeRenderers.Add(item.GetComponent<Image>());
                    }
                    // Unit glow for cards that are neither spells nor hero skills. Tactic glow for
                    // spells that are not hero skills. Both show only while the offer is
                    // purchasable, and are set only when the card changes.
                    if (_unitGlow != null)
                    {
                        _unitGlow.gameObject.SetActive(!card.IsSpell && !card.IsHeroSkill && _cardOffer.Purchasable);
                    }
                    if (_tacticGlow != null)
                    {
                        _tacticGlow.gameObject.SetActive(card.IsSpell && !card.IsHeroSkill && _cardOffer.Purchasable);
                    }
                }

                // Purchasable offers hide the overlay images; sold ones show them tinted half grey
                // at 0.63 alpha to dim the card.
                foreach (var xImage in _fakeRenderers)
                {
                    if (xImage != null)
                    {
                        if (_cardOffer.Purchasable)
                        {
                            xImage.enabled = false;
                        }
                        else
                        {
                            xImage.enabled = true;
                            xImage.color = new Color(0.5f, 0.5f, 0.5f, 0.63f);
                        }
                    }
                }

                // The bought button and the purchase button are mutually exclusive, chosen by
                // Purchasable.
                if (_boughtButton != null)
                {
                    _boughtButton.gameObject.SetActive(!_cardOffer.Purchasable);
                }

                if (_purchaseButton != null)
                {
                    _purchaseButton.gameObject.SetActive(_cardOffer.Purchasable);
                    // Enabled only when the "credits" budget covers the price; for example 100
                    // credits against a price of 150 leaves the button visible but disabled.
                    _purchaseButton.interactable = SimpleSingleton<GlobalManager>.Instance.GetRequest<UserState>().GetMoneyBudget("credits") >= _cardOffer.Price;
                }
            }
        }
    }

    /// <summary>
    /// Base for popups. It stores optional user data, hides any child named "blur" or "Blur", and
    /// closes the popup on Escape or a press outside its stack element when the same object
    /// implements IClosablePopup.
    /// </summary>
    public class PopupSceneRoot : BaseSceneRoot
    {
        private CustomObject _userData;
        protected CustomObject UserData { get { return _userData; } }

        /// <summary>
        /// Call before the data is read through UserData; subclasses may override to react to the
        /// data.
        /// </summary>
        public virtual void InitWithUserData(CustomObject userData)
        {
            _userData = userData;
        }

        protected override void OnConstruct()
        {
            // Both spellings are checked because FindChild matches names exactly.
            foreach (var item in new[] { "blur", "Blur" })
            {
                var blurTransform = transform.FindChild(item);
                if (blurTransform != null)
                {
                    var blurImage = blurTransform.GetComponent<Image>();
                    if (blurImage != null)
                        blurImage.enabled = false;
                }
            }
        }

        protected override void OnDestruct()
        { }

        protected override void RegisterKeyActions()
        { }

        protected override void RegisterUiInfluences()
        {
            // Escape is bound on key down and routed through the same check as a press outside the
            // popup.
            UserActionsBinder.OverrideKeyListener(KeyCode.Escape, InputHandlers.ActionTypes.Down, ClosePopupIfClosable);
        }

        /// <summary>
        /// Does nothing unless this game object has an IClosablePopup component. Otherwise it plays
        /// the click sound and lets that component decide how to close.
        /// </summary>
        private void ClosePopupIfClosable()
        {
            var closablePopup = gameObject.GetComponent<IClosablePopup>();
            if (closablePopup != null)
            {
                UnitySingleton<AudioStorage>.Instance.PlayCustomSound("buttons_small_click", true);
                closablePopup.CloseRequest();
            }
        }

        protected override void OnUpdate()
        {
            // Checked every frame; a press outside this popup's stackable element triggers the
            // closable check.
            PopupUpdater.CheckPressOutOfBounds(ClosePopupIfClosable, StackableUiElement);
        }

        /// <summary>
        /// Destroys the popup's whole game object at once; subclasses can override to add work
        /// before closing.
        /// </summary>
        protected virtual void ClosePopup()
        {
            DestroyImmediate(gameObject);
        }

        public void Close()
        {
            ClosePopup();
        }

        /// <summary>
        /// Defaults to true; subclasses can override to keep a root from being counted as a popup.
        /// </summary>
        public virtual bool IsObjectShouldBeCountedAsPopup()
        {
            return true;
        }

    }

    /// <summary>
    /// Pushes a fresh stack element when enabled and pops one when disabled, so the UI stack treats
    /// the object as a popup while it is active. The stack stays balanced only if enable and
    /// disable come in pairs.
    /// </summary>
    public class PseudoPopup : MonoBehaviour
    {
        void OnEnable()
        {
            SimpleSingleton<UiElementsStack>.Instance.PushUiElement(new StackableUiElement());
        }
        void OnDisable()
        {
            SimpleSingleton<UiElementsStack>.Instance.PopUiElement(null);
        }
    }

    /// <summary>
    /// Implements IClosablePopup so Escape and presses outside close it through the base class.
    /// </summary>
    public class RarityPopupRoot : PopupSceneRoot, IClosablePopup
    {
        public void CloseRequest()
        {
            this.ClosePopup();
        }
    }

    /// <summary>
    /// Weekly card shop popup. PopupState picks which of the tooltip, cards and preview blocks is
    /// visible. Offers are laid out across a horizontal anchor range and scaled by screen aspect
    /// ratio.
    /// </summary>
    public class WeeklyCardsPopupRoot : PopupSceneRoot
    {
        /// <summary>
        /// PlayerPrefs key whose presence means the intro tooltip has already been shown.
        /// </summary>
        public const string SHOP_INTRO_ONCE_KEY = "show_intro_once";

        /// <summary>
        /// Offers are spread evenly between these two horizontal anchors, excluding the ends.
        /// </summary>
        public float MinXAnchorForCards = 0.3f;
        public float MaxXAnchorForCards = 0.7f;

        /// <summary>
        /// Offer scale runs from OffersMinScale at MinAspectRatio to OffersMaxScale at
        /// MaxAspectRatio; with both scales at 1 the scale is always 1.
        /// </summary>
        public float OffersMinScale = 1f;
        public float OffersMaxScale = 1f;

        /// <summary>
        /// These two must differ, because their difference is the divisor in the scale formula.
        /// </summary>
        public float MinAspectRatio = 1.5f;
        public float MaxAspectRatio = 1.78f;

        public GameObject TooltipBlock;
        public GameObject CardsBlock;
        public GameObject PreviewBlock;

        public Button CloseTooltipButton;
        public Button CloseCardsBlockButton;
        public Button ClosePreviewButton;

        public Text CardName;
        public Text CardDescription;
        public GameObject CardPreviewAnchor;

        /// <summary>
        /// Offset given to the tip's first animator state; the second state uses a zero offset.
        /// </summary>
        public Vector2 TipOffset = new Vector2(0f, 0f);
        public RectTransform Tip;
        public float TipAnimationTime;
        public float TipAnimationDelay;

        public bool IsIntroStepNeeded = true;

        public GameObject CardsOffersParent;

        private List<CardOfferVisualizer> _offerVisualizers = new List<CardOfferVisualizer>();

        private WeeklyCardsPopupState _popupState;
        private TheAnimator _tipAnimator;
        private TimerUnit _timerUnit;
        private IUserActionsBinder _previewBinder;
        private GameObject _currentPreviewObject;

        /// <summary>
        /// Lines up by index with the flag array built in the PopupState setter; slot 0 is null, so
        /// its flag is never applied.
        /// </summary>
        private GameObject[] StateGameObjects
        {
            get
            {
                return new GameObject[] { null, TooltipBlock, CardsBlock, PreviewBlock };
            }
        }

        /// <summary>
        /// Changes take effect only when the value differs. Tooltip shows the tooltip block; Cards
        /// shows the cards block; Preview shows the cards block with the preview block on top.
        /// Entering Cards replays the tip animation, and every other state cancels it.
        /// </summary>
        private WeeklyCardsPopupState PopupState
        {
            get
            {
                return _popupState;
            }
            set
            {
                if (_popupState != value)
                {
                    _popupState = value;
                    if (_popupState != WeeklyCardsPopupState.Cards)
                    {
                        CancelTip();
                    }
                    else
                    {
                        UpdateTip();
                    }
                    SetGameObjectsAvailability(StateGameObjects, new[] { false, _popupState == WeeklyCardsPopupState.Tooltip, _popupState == WeeklyCardsPopupState.Cards || _popupState == WeeklyCardsPopupState.Preview, _popupState == WeeklyCardsPopupState.Preview });
                }
            }
        }

        /// <summary>
        /// Sets each non-null object active by the flag at the same index; the flag array must be
        /// at least as long as the object array.
        /// </summary>
        private void SetGameObjectsAvailability(GameObject[] objects, bool[] states)
        {
            for (int i = 0; i < objects.Length; i++)
            {
                if (objects[i] != null)
                {
                    objects[i].SetActive(states[i]);
                }
            }
        }

        /// <summary>
        /// The intro key is saved before the tooltip is shown, so the tooltip appears only the
        /// first time on a device unless IsIntroStepNeeded is false. Offers are built once from the
        /// current container, then rebuilt on each OffersUpdated event until OnDestruct
        /// unsubscribes.
        /// </summary>
        protected override void OnConstruct()
        {
            base.OnConstruct();

            _timerUnit = new TimerUnit(false);

            InitTip();
            if (IsIntroStepNeeded && !PlayerPrefs.HasKey(SHOP_INTRO_ONCE_KEY))
            {
                PlayerPrefs.SetInt(SHOP_INTRO_ONCE_KEY, 1);
                PlayerPrefs.Save();
                PopupState = WeeklyCardsPopupState.Tooltip;
            }
            else
            {
                PopupState = WeeklyCardsPopupState.Cards;
            }

            UpdateOffers(new CustomObject(CardOffersContainer.Instance));
            EventsManager.Subscribe(EventTypes.OffersUpdated, UpdateOffers);

            // The preview block gets its own stack element and binder, so a single touch anywhere
            // on it closes the preview.
            var touchItem = PreviewBlock.AddComponent<UiElementItem>();
            if (touchItem != null)
            {
                _previewBinder = new UserActionsBinder(touchItem.StackableUiElement, this.CommandsStorage);
                _previewBinder.TouchController.AddListener(ScTouchType.SingleTouch, ClosePreview);
            }
        }

        /// <summary>
        /// Ignored outside the preview state, so touches reaching the preview binder in other
        /// states change nothing.
        /// </summary>
        private void ClosePreview(TouchItem touchItem)
        {
            if (PopupState == WeeklyCardsPopupState.Preview)
            {
                PopupState = WeeklyCardsPopupState.Cards;
            }
        }

        /// <summary>
        /// Cancels any pending delayed step, moves the tip to state 0, then after TipAnimationDelay
        /// moves it to state 1. Both moves take TipAnimationTime with ease-out sine. It does
        /// nothing until InitTip and OnConstruct have created the animator and timer.
        /// </summary>
        private void UpdateTip()
        {
            if (_timerUnit != null && _tipAnimator != null)
            {
                _timerUnit.CancelInvokeLater();

                _tipAnimator.TransiteToNextState(0, TipAnimationTime, EaseType.EaseOutSine);
                _timerUnit.InvokeLater(
                    delegate
                    {
                        _tipAnimator.TransiteToNextState(1, TipAnimationTime, EaseType.EaseOutSine);
                    },
                    TipAnimationDelay);
            }
        }

        /// <summary>
        /// Drops the pending second step and returns the tip to state 0.
        /// </summary>
        private void CancelTip()
        {
            if (_timerUnit != null && _tipAnimator != null)
            {
                _timerUnit.CancelInvokeLater();
                _tipAnimator.TransiteToNextState(0, TipAnimationTime, EaseType.EaseOutSine);
            }
        }

        /// <summary>
        /// Leaves the animator null when no Tip is assigned, which turns UpdateTip and CancelTip
        /// into no-ops.
        /// </summary>
        private void InitTip()
        {
            if (Tip != null)
            {
                var rectUnit = new RectTransformUnit(Tip);
                _tipAnimator = new TheAnimator(new List<IAnimatorStateUnit>()
                {
                    new TransformAnimatorStateUnit(rectUnit, Vector2.zero, TipOffset, true),
                    new TransformAnimatorStateUnit(rectUnit, Vector2.zero, Vector2.zero, true),
                });
            }
        }

        /// <summary>
        /// Rebuilds every tile from scratch: it destroys the old visualizers, instantiates one
        /// prefab per offer, positions and scales it, binds it, and marks each offer as watched.
        /// </summary>
        private void UpdateOffers(CustomObject co)
        {
            CardOffersContainer container = co.GetValue<CardOffersContainer>();
            foreach (var item in _offerVisualizers)
            {
                DestroyImmediate(item.gameObject);
            }
            _offerVisualizers.Clear();
            int counter = 0;

            foreach (CardOffer offer in container.Offers)
            {
                CardOfferVisualizer xOfferVisualizer =
                    Instantiate(
                        SimpleSingleton<ResourceManager>.Instance.Load<GameObject>("Misc", "CardOfferVisualizer")
                    )
                    .GetComponent<CardOfferVisualizer>();

                xOfferVisualizer.transform.SetParent(CardsOffersParent.transform, false);
                RectTransform rectTransform = xOfferVisualizer.GetComponent<RectTransform>();
                // Anchor for offer index counter out of N is Min + (Max - Min) * (counter + 1) /
                // (N + 1). With 0.3 and 0.7 and three offers this gives 0.4, 0.5 and 0.6.
                float xAnchor = MinXAnchorForCards + (MaxXAnchorForCards - MinXAnchorForCards) * (1f) * (counter + 1) / (container.Offers.Count + 1);
                rectTransform.anchorMin = new Vector2(xAnchor, 0.5f);
                rectTransform.anchorMax = new Vector2(xAnchor, 0.5f);
                rectTransform.anchoredPosition = new Vector2(0f, 0f);

                // Screen aspect is clamped to the ratio range and mapped linearly onto the scale
                // range. With scales 0.8 to 1 and a 1600x1000 screen (1.6), the fraction is 0.1 /
                // 0.28 ≈ 0.357, giving a scale of about 0.871; a 4:3 screen clamps to 1.5 and gets
                // 0.8.
                float scale = OffersMinScale + (OffersMaxScale - OffersMinScale) * ((Mathf.Clamp(((float)Screen.width) / ((float)Screen.height), MinAspectRatio, MaxAspectRatio)) - MinAspectRatio) / (MaxAspectRatio - MinAspectRatio);
                rectTransform.transform.localScale = new Vector3(scale, scale, 1f);;

                xOfferVisualizer.Init(UserActionsBinder);
                // Clicking the card opens the preview for this tile's offer.
                xOfferVisualizer.SetCardClickAction(() => ShowOfferPreview(offer));
                xOfferVisualizer.UpdateInfo(offer);

                counter++;
                _offerVisualizers.Add(xOfferVisualizer);
                CardOffersContainer.Instance.MarkOffersAsWatched(new List<CardOffer>() { offer });
            }
        }

        /// <summary>
        /// Reapplies the aspect-ratio scale to every tile each frame, so tiles follow changes in
        /// screen size; the formula matches UpdateOffers.
        /// </summary>
        public void Update()
        {
            foreach (var xOfferVisualizer in _offerVisualizers)
            {
                float scale = OffersMinScale + (OffersMaxScale - OffersMinScale) * ((Mathf.Clamp(((float)Screen.width) / ((float)Screen.height), MinAspectRatio, MaxAspectRatio)) - MinAspectRatio) / (MaxAspectRatio - MinAspectRatio);
                xOfferVisualizer.GetComponent<RectTransform>().transform.localScale = new Vector3(scale, scale, 1f);
            }
        }

        /// <summary>
        /// Switches to the preview state, then shows the card name, a 3D preview and the long
        /// description. Offers without a card are ignored and leave the state unchanged.
        /// </summary>
        private void ShowOfferPreview(CardOffer offer)
        {
            if (offer.Card == null)
            {
                return;
            }

            PopupState = WeeklyCardsPopupState.Preview;

            if (CardName != null)
            {
                if (offer.Card != null)
                {
                    CardName.text = offer.Card.Name;
                }
                else
                {
                    CardName.text = string.Empty;
                }
            }

            if (CardPreviewAnchor != null)
            {
                // Only one preview object exists at a time; the previous one is destroyed before a
                // new one is built.
                if (_currentPreviewObject != null)
                {
                    DestroyImmediate(_currentPreviewObject);
                }
                // Compressed cards use the game card prefab at double scale with the faction glow;
                // hero skills use the module prefab at four times scale. Each check is made
                // separately against the card's type.
                if (offer.Card is CompressedCard)
                {
                    GameCardPreview xGameCardPreview = (Instantiate(Resources.Load("CardsAndUnits/CardPrefab")) as GameObject).GetComponent<GameCardPreview>();
                    if (xGameCardPreview != null)
                    {
                        xGameCardPreview.ConvertToPreview();
                        xGameCardPreview.InitCard(Card.FromCompressedCard(offer.Card as CompressedCard));
                        xGameCardPreview.gameObject.GetComponent<GameCompositeCard>().Card.ActiveEffect.ActivateFactionGlow((offer.Card as CompressedCard).Faction);
                        xGameCardPreview.transform.parent = CardPreviewAnchor.transform;
                        xGameCardPreview.gameObject.transform.localScale = new Vector3(2f, 2f, 1f);
                        xGameCardPreview.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
                        xGameCardPreview.gameObject.SetActive(true);
                        xGameCardPreview.ShowBasicGlossary(false);
                    }
                    _currentPreviewObject = xGameCardPreview.gameObject;
                }
                if (offer.Card is HeroSkill)
                {
                    ModuleInfo xModuleInfo = (Instantiate(Resources.Load("ModulesPrefab")) as GameObject).GetComponent<ModuleInfo>();
                    if (xModuleInfo != null)
                    {
                        xModuleInfo.UpdateModuleInfo(offer.Card as HeroSkill);
                        xModuleInfo.transform.parent = CardPreviewAnchor.transform;
                        xModuleInfo.gameObject.transform.localScale = new Vector3(4f, 4f, 1f);
                        xModuleInfo.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
                        xModuleInfo.gameObject.SetActive(true);
                    }
                    _currentPreviewObject = xModuleInfo.gameObject;
                }
            }

            if (CardDescription != null)
            {
                CardDescription.text = offer.LongDescription;
            }
        }

        /// <summary>
        /// Keeps the base Escape binding, adds the tooltip and tip touch handling, and wires the
        /// buttons. The cards-block close button closes the whole popup, while the preview and
        /// tooltip close buttons return to the cards state.
        /// </summary>
        protected override void RegisterUiInfluences()
        {
            base.RegisterUiInfluences();
            UserActionsBinder.TouchController.AddListener(ScTouchType.SingleTouch, OnSingleTouch);
            UserActionsBinder.OverrideUiInfluenceListener(new UiInfluence.ButtonPressedUiInfluence(CloseCardsBlockButton), ClosePopup);
            UserActionsBinder.OverrideUiInfluenceListener(new UiInfluence.ButtonPressedUiInfluence(ClosePreviewButton), delegate { PopupState = WeeklyCardsPopupState.Cards; });
            UserActionsBinder.OverrideUiInfluenceListener(new UiInfluence.ButtonPressedUiInfluence(CloseTooltipButton), delegate { PopupState = WeeklyCardsPopupState.Cards; });
        }

        /// <summary>
        /// A touch while the tooltip shows dismisses it to the cards state; a touch in the cards
        /// state replays the tip; touches in other states do nothing.
        /// </summary>
        private void OnSingleTouch(TouchItem item)
        {
            switch (PopupState)
            {
                case WeeklyCardsPopupState.Tooltip:
                    PopupState = WeeklyCardsPopupState.Cards;
                    break;
                case WeeklyCardsPopupState.Cards:
                    UpdateTip();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Removes the event subscription and touch listeners added in OnConstruct and
        /// RegisterUiInfluences, and disposes the preview binder, so destroyed popups receive no
        /// callbacks.
        /// </summary>
        protected override void OnDestruct()
        {
            if (_previewBinder != null)
            {
                _previewBinder.TouchController.RemoveListener(ScTouchType.SingleTouch, ClosePreview);
                _previewBinder.Dispose();
            }
            
            EventsManager.Unsubscribe(EventTypes.OffersUpdated, UpdateOffers);
            UserActionsBinder.TouchController.RemoveListener(ScTouchType.SingleTouch, OnSingleTouch);
        }


    }

    /// <summary>
    /// Base for dialogs with yes, no, cancel and close buttons. Yes and no run the subclass hook
    /// and then close; cancel and close only close.
    /// </summary>
    public abstract class YesNoCancelPopupSceneRoot : PopupSceneRoot
    {
        [SerializeField]
        protected Button _yesButton;

        [SerializeField]
        protected Button _noButton;

        [SerializeField]
        protected Button _cancelButton;

        [SerializeField]
        protected Button _closeButton;


        protected override void OnConstruct()
        {
            base.OnConstruct();
        }

        /// <summary>
        /// Calls the base first so Escape still closes the dialog when the subclass also implements
        /// IClosablePopup.
        /// </summary>
        protected override void RegisterUiInfluences()
        {
            base.RegisterUiInfluences();
            UserActionsBinder.OverrideUiInfluenceListener(new UiInfluence.ButtonPressedUiInfluence(_yesButton), YesAction);
            UserActionsBinder.OverrideUiInfluenceListener(new UiInfluence.ButtonPressedUiInfluence(_noButton), NoAction);
            UserActionsBinder.OverrideUiInfluenceListener(new UiInfluence.ButtonPressedUiInfluence(_cancelButton), ClosePopup);
            UserActionsBinder.OverrideUiInfluenceListener(new UiInfluence.ButtonPressedUiInfluence(_closeButton), ClosePopup);
        }

        /// <summary>
        /// The hook runs before the popup is destroyed, so it can still read the popup's fields and
        /// UserData.
        /// </summary>
        private void YesAction()
        {
            CustomizableYesAction();
            ClosePopup();
        }

        private void NoAction()
        {
            CustomizableNoAction();
            ClosePopup();
        }

        protected abstract void CustomizableYesAction();
        protected abstract void CustomizableNoAction();

    }

}
