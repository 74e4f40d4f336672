/*
 * Drives the deck builder's dispersion panel, where the player selects a card or module, then
 * creates a copy for scrap or disperses copies back into scrap. Init must run first: it builds the
 * DispersionUtils helper, fills the cost labels, optionally spawns the preview card and module,
 * and binds the create, disperse and disperse-all buttons. Selection flows from
 * HandleUserSelection or SetSelectedCardToNull into UpdateCard, which stores the current card that
 * Update, the button handlers and the fade logic all read. Collection-change events refresh the
 * disperse-all total and the owned/unowned fade. The create and disperse actions hand the FXCreate
 * and FXDispose coroutines to DispersionUtils to play the effects.
 */
using System.Collections;
using Assets.A_A_Test_place.Script;
using Assets.Scripts.Configs;
using Assets.Scripts.Effects;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.NovaEngine;
using Assets.Scripts.Events;
using Assets.Scripts.Extensions;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.DeckBuilder;
using Assets.Scripts.Localization;
using Assets.Scripts.Popups;
using Assets.Scripts.Prefabs;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Core.UiInfluence;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.SceneContollers.DeckBuilder
{
    public class DispersionManager : NoSingleton<DispersionManager>
    {
        #region card preview
        /// <summary>
        /// When true, the selection is shown on a preview card and module spawned in Init instead
        /// of on the canvas objects.
        /// </summary>
        [SerializeField]
        private bool _usePreviewCard;
        public bool UseCanvasCard { get { return _useCanvasCard; } }
        public bool UsePreviewCard { get { return _usePreviewCard; } }
        [SerializeField]
        private GameObject _previewBlock;
        [SerializeField]
        private Transform _previewCardAnchor;
        [SerializeField]
        private float _previewScale = 3.6f;
        /// <summary>
        /// Spawned only when _usePreviewCard is set, so it stays null otherwise.
        /// </summary>
        private GameCompositeCard _previewCard;
        public GameCompositeCard PreviewCard { get { return _previewCard; } }
        [SerializeField]
        private Transform _previewModuleTransform;
        private ModuleInfo _previewModule;
        #endregion
        #region card canvas info
        /// <summary>
        /// Canvas display of the selection; both this and the preview path can be enabled at once,
        /// and UpdateCard then updates both.
        /// </summary>
        [SerializeField]
        private bool _useCanvasCard = true;
        public CanvasModuleInfo ModuleOnScene;
        public GameCardCanvas CardOnScene;
        #endregion
        public Animator GatesAnimator;
        [SerializeField]
        private bool _isSelectionAllowedIfAnotherCardActive = true;
        public Text ScrapText;
        public GameObject ScrapIcon;
        public Text CreateCostText;
        public Text DisperseCostText;
        public Text DisperseAllCostText;
        public GameObject CreateButton;
        public GameObject DisperseButton;
        public GameObject DisperseAllButton;
        public Image CreateButtonImage;
        public Image DisperseButtonImage;
        public Image DisperseAllButtonImage;
        public Text CreateButtonText;
        public Text DisperseButtonText;
        public Text DisperseAllText;
        public GameObject FusionButtonGlow;
        /// <summary>
        /// Currently selected card or module, or null; read by the button bindings at press time,
        /// not at bind time.
        /// </summary>
        private ICard _currentCardObject;
        private DispersionUtils _dispersionUtils;
        private IEventsManager _eventsMananager;
        /// <summary>
        /// Tracks whether the gate animation is open, so the close animation plays once per
        /// deselect and the open one only after a close.
        /// </summary>
        private bool _isOpened;
          
        public void Init(IEventsManager eventsManager, IUserActionsBinder userActionsBinder)
        {
            // The helper is created before UpdateDisperceAllCost runs below, which reads from it.
            _dispersionUtils = new DispersionUtils(eventsManager);
            if (ScrapText != null)
            {
                ScrapText.text = string.Empty;
            }
            CreateCostText.text = "-";
            DisperseCostText.text = "-";
            DisperseAllCostText.text = string.Empty;
            
            // Unity also calls Update every frame, so this only makes sure the scrap label and
            // buttons are right before the first frame.
            Update();
            UpdateDisperceAllCost();
            
            _eventsMananager = eventsManager;
            _eventsMananager.Subscribe(EventTypes.UserCollectionUpdated, OnCollectionUpdated);

            if (_usePreviewCard)
            {
                // The preview module and card are instantiated once here and reused for every
                // selection; UpdateCard only refills and shows or hides them.
                _previewModule = Instantiate(PrefabUtils.LoadModulePrefab()).GetComponent<ModuleInfo>();
                _previewModule.ConvertToPreview();
                _previewModule.transform.parent = _previewModuleTransform.transform;
                _previewModule.transform.localScale = new Vector3(_previewScale, _previewScale, 1);
                _previewModule.transform.localPosition = new Vector3(0, 0, -150);

                _previewCard = Instantiate(PrefabUtils.LoadCardPrefab()).GetComponent<GameCompositeCard>();
                _previewCard.transform.parent = _previewCardAnchor.transform;
                _previewCard.GetComponent<GameCardPreview>().ConvertToPreview();
                // The card prefab gets half the module's scale; e.g. with the default 3.6 the
                // module is scaled 3.6 and the card 1.8, both placed 150 units toward the camera.
                _previewCard.transform.localScale = new Vector3(_previewScale / 2, _previewScale / 2, 1);
                _previewCard.transform.localPosition = new Vector3(0, 0, -150);
            }

            // The lambda reads _currentCardObject when the button is pressed, so it always creates
            // the card selected at that moment.
            userActionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(this.CreateButton.GetComponentInChildren<Button>()),
                () => CreateCard(this._currentCardObject)
                );
            userActionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(this.DisperseAllButton.GetComponentInChildren<Button>()),
                _dispersionUtils.DisperseAll
                );
            userActionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(this.DisperseButton.GetComponentInChildren<Button>()),
                OnDisperseClick
                );
            
            
        }
        
        /// <summary>
        /// The owned count may have changed, so both the disperse-all total and the fade overlay of
        /// the selected card are refreshed.
        /// </summary>
        private void OnCollectionUpdated(CustomObject obj)
        {
            UpdateDisperceAllCost();
            UpdateCurrentCardFadeStatus();
        }

        void OnDestroy()
        {
            _eventsMananager.Unsubscribe(EventTypes.UserCollectionUpdated, OnCollectionUpdated);
        }

        /// <summary>
        /// Clears and destroys any effect objects left on the preview card and module before
        /// deselecting, so old effects do not show on the next selection. If
        /// DispersionChosenCardLocked is set, UpdateCard returns early and the selection stays.
        /// </summary>
        public void SetSelectedCardToNull()
        {
            if (UsePreviewCard)
            {
                if (_previewCard != null)
                {
                    _previewCard.Effects.ClearEffects();
                    _previewCard.Effects.CommitEffects();

                    foreach (Transform child in _previewCard.Effects.transform)
                    {
                        GameObject.Destroy(child.gameObject);
                    }
                }

                if (_previewModule != null)
                {
                    _previewModule.Effects.ClearEffects();
                    _previewModule.Effects.CommitEffects();
                    foreach (Transform child in _previewModule.Effects.transform)
                    {
                        GameObject.Destroy(child.gameObject);
                    }
                }
            }
            UpdateCard(null);
        }

        /// <summary>
        /// Refreshes the scrap label and the create/disperse buttons from the user's scrap budget
        /// and the selected card. The label is only updated while UI input is enabled, so it keeps
        /// its value while an effect has input blocked.
        /// </summary>
        public void Update()
        {
            var userState = (UserState) GlobalManager.Instance.Requests["userstate"];
            var scrap = userState.GetMoneyBudget("scrap");
            if (ScrapText != null && UIBlockInput.IsUIEnabled)
            {
                ScrapText.text = scrap + string.Empty;
            }
            // Create needs a dispersible card, enough scrap, fewer owned copies than the maximum
            // and no config block; e.g. scrap 100, cost 40, owned 2 of max 3 makes it active,
            // while owned 3 of 3 does not.
            var createButtonState = _currentCardObject != null && _currentCardObject.IsDispersible && scrap >= _currentCardObject.CreateCost && _currentCardObject.CountInUserCollection < _currentCardObject.MaxCount && !GameConfig.Instance.BlockFusionCreateButton;
            CreateButton.GetComponentInChildren<Button>().interactable = createButtonState;
            if (CreateButtonImage != null)
            {
                CreateButtonImage.color = createButtonState ? new Color(1, 1, 1) : new Color(1, 1, 1, 0.5f);
                CreateButtonText.color = createButtonState ? new Color32(174, 235, 232, 255) : new Color32(172, 172, 172, 255);
            }

            // Disperse only needs a dispersible card with at least one copy owned.
            var disperseButtonState = _currentCardObject != null && _currentCardObject.IsDispersible && _currentCardObject.CountInUserCollection > 0;
            DisperseButton.GetComponentInChildren<Button>().interactable = disperseButtonState;
            if (DisperseButtonImage != null)
            {
                DisperseButtonImage.color = disperseButtonState ? new Color(1, 1, 1) : new Color(1, 1, 1, 0.5f);
                DisperseButtonText.color = disperseButtonState ? new Color32(174, 235, 232, 255) : new Color32(172, 172, 172, 255);
            }
        }

          /// <summary>
          /// Modules are checked before cards. Either way the card is looked up again by its string
          /// id, and a touched object with neither component is ignored.
          /// </summary>
          public void HandleUserSelection(GameObject touchedObject)
        {
            if (touchedObject.GetComponent<ModuleInfo>() != null)
            {
                UpdateCard(CardUtils.FindCardById(touchedObject.GetComponent<ModuleInfo>().CardData.StringId));
            }
            else if (touchedObject.GetComponent<GameCard>() != null)
            {
                UpdateCard(CardUtils.FindCardById(touchedObject.GetComponent<GameCard>().Card.CompressedCard.StringId));
            }
        }

        /// <summary>
        /// Central selection switch: null deselects, any other card selects. It plays the gate
        /// animations, sets the cost labels and shows or hides the canvas and preview views to
        /// match the card's type.
        /// </summary>
        public void UpdateCard(ICard cardObject)
        {
            // A locked config blocks both selecting and deselecting; the other rule only blocks
            // swapping one selected card for another.
            if ((_currentCardObject != null && cardObject != null && !_isSelectionAllowedIfAnotherCardActive) || GameConfig.Instance.DispersionChosenCardLocked)
            {
                return;   
            }

            // True when nothing is selected yet, so the open animation plays only on the move from
            // no selection to a selection.
            var onAlreadySelected = _currentCardObject == null;
            var onSelect = cardObject != null;

            if (onAlreadySelected)
            {
                if (onSelect)
                {
                    if (GatesAnimator != null)
                    {
                        GatesAnimator.CrossFade("AnimGateFusionMode", 0);
                    }
                    _isOpened = true;
                }
            }

            _currentCardObject = cardObject;

            // Non-dispersible cards can still be selected and shown, but their costs read "-".
            if (_currentCardObject != null && _currentCardObject.IsDispersible)
            {
                CreateCostText.text = _currentCardObject.CreateCost + string.Empty;
                DisperseCostText.text = _currentCardObject.DisenchantCost + string.Empty;
            }
            else
            {
                CreateCostText.text = "-";
                DisperseCostText.text = "-";
            }

            var onDeselected = !onSelect;
            if (onDeselected)
            {
                if (_isOpened)
                {
                    if (GatesAnimator != null)
                    {
                        GatesAnimator.CrossFade("AnimCloseGateFusionMode", 0);    
                    }

                    _isOpened = false;
                }
                if (_useCanvasCard)
                {
                    CardOnScene.gameObject.SetActive(false);
                    ModuleOnScene.gameObject.SetActive(false);
                }
                if (_usePreviewCard)
                {
                    _previewBlock.gameObject.SetActive(false);
                    _previewCard.gameObject.SetActive(false);
                    _previewModule.gameObject.SetActive(false);
                }
                // Returning here skips the fade update, which would do nothing anyway with no card
                // selected.
                return;
            }

            if (_useCanvasCard)
            {

                // A compressed card shows on the card view and a hero skill on the module view;
                // any other type leaves both hidden.
                if (_currentCardObject is CompressedCard)
                {
                    CardOnScene.UpdateGameCard(_currentCardObject as CompressedCard);
                    CardOnScene.gameObject.SetActive(true);
                }
                else
                {
                    CardOnScene.gameObject.SetActive(false);
                }


                if (_currentCardObject is HeroSkill)
                {
                    ModuleOnScene.UpdateModuleInfo(_currentCardObject as HeroSkill);
                    ModuleOnScene.gameObject.SetActive(true);
                }
                else
                {
                    ModuleOnScene.gameObject.SetActive(false);
                }
            }
            if (_usePreviewCard)
            {
                if (_currentCardObject == null)
                {
                    _previewBlock.gameObject.SetActive(false);
                    _previewCard.gameObject.SetActive(false);
                    _previewModule.gameObject.SetActive(false);
                }
                else
                {
                    _previewBlock.gameObject.SetActive(true);

                    if (_currentCardObject is CompressedCard)
                    {
                        // The preview card takes a full Card, so the compressed form is expanded
                        // first.
                        _previewCard.UpdateGameCard(Card.FromCompressedCard(_currentCardObject as CompressedCard));
                        _previewCard.gameObject.SetActive(true);
                    }
                    else
                    {
                        _previewCard.gameObject.SetActive(false);
                    }


                    if (_currentCardObject is HeroSkill)
                    {
                        _previewModule.UpdateModuleInfo(_currentCardObject as HeroSkill);
                        _previewModule.gameObject.SetActive(true);
                    }
                    else
                    {
                        _previewModule.gameObject.SetActive(false);
                    }
                }
            }
            // Run after the views are filled, because it tints the renderers of the card or module
            // now shown.
            UpdateCurrentCardFadeStatus();

        }

        /// <summary>
        /// Shows the total scrap that disperse-all would yield and enables its button and glow only
        /// when that total is above zero.
        /// </summary>
        public void UpdateDisperceAllCost()
        {
            var sum = _dispersionUtils.GetTotalDisperseValue();
            DisperseAllCostText.text = sum + string.Empty;

            var isActive = sum > 0;
            if (FusionButtonGlow != null)
            {
                FusionButtonGlow.SetActive(isActive);
            }
            DisperseAllButton.GetComponentInChildren<Button>().interactable = isActive;
            if (DisperseAllButtonImage != null)
            {
                DisperseAllButtonImage.color = isActive ? new Color(1, 1, 1) : new Color(1, 1, 1, 0.5f);
                DisperseAllText.color = isActive ? new Color32(174, 235, 232, 255) : new Color32(172, 172, 172, 255);
            }
        }

        /// <summary>
        /// The isCard flag only chooses between the card and module wording; the Yes button runs
        /// the passed callback.
        /// </summary>
        private void ShowConfirmationPopup(AreYouSurePopup.OnClick evnt,bool isCard)
        {
            var window = SimpleSingleton<PopupController>.Instance.ShowAreYouSurePopup();
            var areYouSurePopup = window.GetComponent<AreYouSurePopup>();

            areYouSurePopup.CaptionString = LocalizationHelper.GetString("warning", CaseTranslator.Case.MakeFirstLetterUpper);
            areYouSurePopup.ContentString = LocalizationHelper.GetString(isCard ? "are_you_sure_dispersion" : "are_you_sure_dispersion_modules", CaseTranslator.Case.AsIs);
            areYouSurePopup.YesClick = evnt;
        }
		
        private void OnDisperseClick()
        {
            // When more copies are owned than the maximum, dispersal runs without a confirmation
            // popup; e.g. 4 owned with a maximum of 3 disperses at once, while 3 of 3 asks first.
            var cardToCreate = _currentCardObject;
            // The lambda reads _currentCardObject when it runs, so dispersal acts on the card
            // selected at that time.
            AreYouSurePopup.OnClick evnt = (_) => StartCoroutine(_dispersionUtils.DisperseCoroutine(_currentCardObject, FXDispose));
            if (cardToCreate.CountInUserCollection > cardToCreate.MaxCount)
            {
                evnt(null);
                return;
            }
            ShowConfirmationPopup(evnt,true);
        }

        /// <summary>
        /// Effect coroutine handed to DisperseCoroutine. In canvas mode it also plays a scrap-spend
        /// effect on the scrap label, then blocks UI input for 0.8 seconds while the dispel effect
        /// plays.
        /// </summary>
        private IEnumerator FXDispose(ICard cardToCreate)
        {
            if (!UsePreviewCard)
            {
                EffectSkeleton scrapfx = EffectContainer.Instance.GetEffect("fxi_Fusion_scrapspend");
                if (scrapfx != null)
                {
                    scrapfx.transform.SetParent(ScrapText.transform, false);
                    scrapfx.IsEnabled = true;
                    scrapfx.DestroyEffect();
                }
            }

            EffectSkeleton es = GetEffect("fxi_Fusion_dispell");
            if (es != null)
            {
                if (!UsePreviewCard)
                {
                    // The first call moves the effect to the card's position. The second moves it
                    // under the card's parent while keeping its world position, so it stays over
                    // the card but is not the card's child.
                    es.transform.SetParent(CardOnScene.transform, false);
                    es.transform.SetParent(CardOnScene.transform.parent, true);
                }
                es.IsEnabled = true;
                es.DestroyEffect();

                // Input is blocked only when the effect was found; without it the coroutine ends
                // at once.
                UIBlockInput.DisableUI();
                yield return new WaitForSeconds(0.8f);
                UIBlockInput.EnableUI();

            }
        }

        /// <summary>
        /// Set as soon as a create coroutine is started, before the coroutine has finished.
        /// </summary>
        public bool IsCardCreated { get; set; }

        private void CreateCard(ICard cardToCreate)
        {
            StartCoroutine(_dispersionUtils.CreateCoroutine(cardToCreate,FXCreate));
            IsCardCreated = true;
        }

        /// <summary>
        /// Effect coroutine handed to CreateCoroutine. It picks the effect by card kind and blocks
        /// UI input for 0.9 seconds while it plays.
        /// </summary>
        private IEnumerator FXCreate(ICard cardToCreate)
        {
            if (!UsePreviewCard)
            {
                EffectSkeleton scrapfx = EffectContainer.Instance.GetEffect("fxi_Fusion_scrapspend");
                if (scrapfx != null)
                {
                    scrapfx.transform.SetParent(ScrapText.transform, false);
                    scrapfx.IsEnabled = true;
                    scrapfx.DestroyEffect();
                }
            }

            var fxName = "fxi_Fusion_create";
            if (cardToCreate.IsSpell)
            {
                fxName = "fxi_Fusion_create_Tactic";
            }
            // Checked after the spell test, so a card that is both a spell and a hero skill gets a
            // module effect.
            if (cardToCreate.IsHeroSkill)
            {
                if ((cardToCreate as HeroSkill).IsPassive)
                {
                    fxName = "fxi_Fusion_create_Module_q";
                }
                else
                {
                    fxName = "fxi_Fusion_create_Module";
                }
            }
            EffectSkeleton es = GetEffect(fxName);
            if (es != null)
            {
                if (!UsePreviewCard)
                {
                    es.transform.SetParent(CardOnScene.transform, false);
                    es.transform.SetParent(CardOnScene.transform.parent, true);
                }
                es.IsEnabled = true;
                es.DestroyEffect();

                UIBlockInput.DisableUI();
                yield return new WaitForSeconds(0.9f);
                UIBlockInput.EnableUI();

            }
            
        }

        /// <summary>
        /// In preview mode the effect is attached to whichever preview is visible, the card before
        /// the module. Otherwise, or when neither preview is visible, it comes from the shared
        /// EffectContainer.
        /// </summary>
        private EffectSkeleton GetEffect(string fxName)
        {
            if (UsePreviewCard)
            {
                if (_previewCard != null && _previewCard.gameObject.activeSelf)
                {
                    return _previewCard.Effects.ActivatePermanentUnitEffect(fxName, null, 0f, false);
                }

                if (_previewModule != null && _previewModule.gameObject.activeSelf)
                {
                    return _previewModule.Effects.ActivatePermanentUnitEffect(fxName, null, 0f, false);
                }
            }
            return EffectContainer.Instance.GetEffect(fxName);
        }

        /// <summary>
        /// Greys out the selected item when none are owned. On the preview, the overlay sprite
        /// turns fully transparent when at least one copy is owned and semi-transparent grey when
        /// none are. On the canvas, the overlay image or the module's active or passive fade is
        /// enabled only when the owned count is zero or less.
        /// </summary>
        private void UpdateCurrentCardFadeStatus()
        {
            if (_currentCardObject == null) return;

            if (UsePreviewCard)
            {
                if (_previewCard != null)
                {
                    var currentFakeRenderer = _previewCard.GetComponentInChildren<FakeCardRenderer>();
                    if (currentFakeRenderer != null)
                    {
                        var spriteRenderer = currentFakeRenderer.GetComponent<SpriteRenderer>();
                        if (spriteRenderer != null)
                        {
                            spriteRenderer.color = _currentCardObject.CountInUserCollection > 0 ? new Color(1.0f, 1.0f, 1.0f, 0.0f) : new Color(0.5f, 0.5f, 0.5f, 0.63f);
                        }
                    }
                }

                if (_previewModule != null)
                {
                    var currentFakeRenderer = _previewModule.GetComponentInChildren<FakeCardRenderer>();
                    if (currentFakeRenderer != null)
                    {
                        var spriteRenderer = currentFakeRenderer.GetComponent<SpriteRenderer>();
                        if (spriteRenderer != null)
                        {
                            spriteRenderer.color = _currentCardObject.CountInUserCollection > 0 ? new Color(1.0f, 1.0f, 1.0f, 0.0f) : new Color(0.5f, 0.5f, 0.5f, 0.63f);
                        }
                    }
                }
            }
            else
            {
                if (CardOnScene != null)
                {
                    // Searches inactive children too, so the overlay is found even while it is
                    // hidden.
                    var currentFakeRenderer = CardOnScene.CardModelCurrent.GetComponentInChildren<FakeCardRenderer>(true);
                    if (currentFakeRenderer != null)
                    {
                        var anyGraphic = currentFakeRenderer.GetComponent<Image>();
                        if (anyGraphic != null)
                        {
                            anyGraphic.enabled = _currentCardObject.CountInUserCollection <= 0;
                        }
                    }
                }
                


                if (ModuleOnScene != null)
                {                    
                    // Only the fade matching the module kind can be on; the other is always
                    // switched off.
                    if (_currentCardObject is HeroSkill)
                    {
                        if ((_currentCardObject as HeroSkill).IsPassive)
                        {
                            ModuleOnScene.ActiveFade.enabled = false;
                            ModuleOnScene.PassiveFade.enabled = _currentCardObject.CountInUserCollection <= 0;
                        }
                        else
                        {
                            ModuleOnScene.ActiveFade.enabled = _currentCardObject.CountInUserCollection <= 0;
                            ModuleOnScene.PassiveFade.enabled = false;
                        }
                    }
                }
            }
        }
    }
}
