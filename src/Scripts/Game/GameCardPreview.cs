/*
 * Drives an enlarged copy of a card with optional side panels for rolldown items, glossary entries
 * and lore text. InitCard, InitUnitCard or InitParentCard loads a card into the sibling
 * GameCompositeCard and decides which panels appear. Each records HasGlossary and HasLore, which
 * the GetHalf size methods read to report how much room the preview needs. InitParentCard also
 * ties the preview to a source card through the capture and release pair. ConvertToPreview
 * switches the object into preview mode once, after which Update tilts it according to how it has
 * moved over recent frames.
 */
using System.Collections.Generic;
using Assets.Scripts.AssetManagement;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Cards.Glossary;
using Assets.Scripts.Game.Cards.Lore;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Localization;
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Core;
using UnityEngine;

namespace Assets.Scripts.Game
{
    public class GameCardPreview : MonoBehaviour
    {
        /// <summary>
        /// Number of past positions kept for the tilt; the movement used is the difference between
        /// the newest and the oldest of them.
        /// </summary>
        public const int ROTATION_ACHORS_COUNT = 10;
        /// <summary>
        /// Movement, measured after the 70-unit boost in Update, that produces full tilt; larger
        /// moves are clamped.
        /// </summary>
        public const float MAX_ROTATION_DIFF = 470;
        /// <summary>
        /// When true, the normalised tilt is squared while keeping its sign, so small movements
        /// tilt much less than large ones.
        /// </summary>
        public const bool SQUARE_ROTATION_EASE = true;

        private readonly List<Vector3> _positions = new List<Vector3>();
        private Data.Card _card;

        public GameCompositeCard ParentCard;
        public RolldownCanvasPanel Rolldown;
        public GlossaryManager GlossaryManager;
        public LoreManager LoreManager;

        public GameCardTutorialTooltips TutorialTooltips;
        /// <summary>
        /// Handed to the glossary panel; null until SetActionBinder is called.
        /// </summary>
        private UserActionsBinder _actionsBinder;

        /// <summary>
        /// Last frame's normalised tilt values, used to limit how fast the tilt may change.
        /// </summary>
        private float _oldXAngle;
        private float _oldYAngle;
        private bool _isPreview;

        public bool RotationEnabled { get; set; }

        public Data.Card Card
        {
            get { return _card; }
        }

        public bool IsPreview
        {
            get { return _isPreview; }
        }

        public bool HasGlossary { get; private set; }
        public bool HasLore { get; private set; }
        /// <summary>
        /// True only when the rolldown panel is active and holds at least one item; Rolldown must
        /// be assigned.
        /// </summary>
        public bool HasRolldown
        {
            get { return Rolldown.gameObject.activeSelf && Rolldown.ItemsCount > 0; }
        }

        /// <summary>
        /// Returns fixed half widths chosen by which side panels are present. Glossary plus lore is
        /// checked first, then lore alone, then glossary alone, then the bare card width. It reads
        /// the flags set by the last Init or Show call, so call it after those.
        /// </summary>
        public float GetHalfWidth()
        {
            if (HasGlossary && HasLore)
            {
                return 1245;
            }
            if (HasLore)
            {
                return 935;
            }
            if (HasGlossary)
            {
                return 760;
            }
            return GetHalfWidthWithoutGlossary();
        }

        public float GetHalfWidthWithoutGlossary()
        {
            return 450;
        }

        public float GetHalfGlossaryWidth()
        {
            if (HasGlossary)
            {
                return 310;
            }
            return 0;
        }

        /// <summary>
        /// The bottom extent is the rolldown's current height plus a fixed part.
        /// </summary>
        public float GetHalfHeightBot()
        {
            return Rolldown.GetHeight() + 330;
        }

        public float GetHeight()
        {
            return 660;
        }

        public float GetRolldownHeight()
        {
            return Rolldown.GetHeight();
        }

        public float GetRolldownMinSize()
        {
            return 130;
        }

        public float GetHalfHeightTop()
        {
            return 660 - 300;
        }

        /// <summary>
        /// Runs only after ConvertToPreview. Example at 60 frames per second: the newest sample is
        /// 100 units right of the oldest, so x becomes 170. Then 170/470 gives 0.362, and squaring
        /// gives 0.131. The change from a resting 0 is within the per-frame limit of about 0.167,
        /// so the card turns -3.9 degrees around y.
        /// </summary>
        public void Update()
        {
            if (_isPreview)
            {
                // During the first frames fewer than ten samples exist; with a single sample the
                // difference is zero and the card stays flat.
                _positions.Add(transform.position);
                if (_positions.Count > ROTATION_ACHORS_COUNT)
                {
                    _positions.RemoveAt(0);
                }
                Vector3 position = _positions[_positions.Count - 1] - (_positions[0]);
                // Any nonzero movement is pushed 70 units further from zero, so even a tiny move
                // yields at least 70/470 before clamping and easing.
                if (Mathf.Abs(position.x) > 0)
                {
                    position.x = position.x + Mathf.Sign(position.x) * 70;
                }
                if (Mathf.Abs(position.y) > 0)
                {
                    position.y = position.y + Mathf.Sign(position.y) * 70;
                }
                float xAngle = position.x / MAX_ROTATION_DIFF;
                // Clamped to the range -1 to 1 while keeping the sign.
                xAngle = Mathf.Sign(xAngle) * Mathf.Min(Mathf.Abs(xAngle), 1f);
                if (SQUARE_ROTATION_EASE)
                {
                    xAngle = Mathf.Sign(xAngle) * xAngle * xAngle;
                }
                float yAngle = position.y / MAX_ROTATION_DIFF;
                yAngle = Mathf.Sign(yAngle) * Mathf.Min(Mathf.Abs(yAngle), 1f);
                if (SQUARE_ROTATION_EASE)
                {
                    yAngle = Mathf.Sign(yAngle) * yAngle * yAngle;
                }
                // Each normalised angle may change by at most ten per second, so a swing from 0 to
                // full tilt takes at least a tenth of a second.
                float dif = Time.deltaTime * 10;
                if (Mathf.Abs(_oldXAngle - xAngle) > dif)
                {
                    xAngle = _oldXAngle + dif * Mathf.Sign(xAngle - _oldXAngle);
                }
                if (Mathf.Abs(_oldYAngle - yAngle) > dif)
                {
                    yAngle = _oldYAngle + dif * Mathf.Sign(yAngle - _oldYAngle);
                }
                // Stored even while rotation is disabled, so the rate limit keeps tracking
                // movement and re-enabling applies the tracked tilt at once.
                _oldXAngle = xAngle;
                _oldYAngle = yAngle;
                if (RotationEnabled)
                {
                    // Vertical motion tilts around x by up to 25 degrees; horizontal motion tilts
                    // around y by up to 30 degrees, with its sign flipped.
                    transform.localEulerAngles = new Vector3(yAngle * 25, -xAngle * 30, 0);
                }
                else
                {
                    transform.localEulerAngles = new Vector3(0, 0, 0);
                }
            }
        }

        /// <summary>
        /// Loads a card with no glossary or lore. Both flags are reset even when the same card is
        /// passed again. The face and panels refresh only when the card differs or is null, so a
        /// null card is always reapplied and every panel is hidden.
        /// </summary>
        public void InitCard(Data.Card card)
        {
            HasGlossary = false;
            HasLore = false;
            if (card == null || this.Card != card)
            {
                _card = card;
                // In a tutorial game, all three tooltips are turned on, with the stats tooltip
                // only for unit cards. Outside a tutorial, they are left as they are.
                if (NoSingleton<GameManager>.HasInstance() && NoSingleton<GameManager>.Instance.IsTutorialGame)
                {
                    TutorialTooltips.TutorialTooltip.SetActive(true);
                    TutorialTooltips.TutorialTooltipCost.SetActive(true);
                    TutorialTooltips.TutorialTooltipStats.SetActive(_card != null && _card.IsUnit);
                }
                // The same object must carry a GameCompositeCard, which draws the face.
                this.GetComponent<GameCompositeCard>().UpdateGameCard(card);
                if (Rolldown != null)
                {
                    Rolldown.gameObject.SetActive(false);
                }
                if (GlossaryManager != null)
                {
                    GlossaryManager.gameObject.SetActive(false);
                }
                if (LoreManager != null)
                {
                    LoreManager.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Unlike the Init methods, these hide calls do not check for a missing manager, and they
        /// leave HasGlossary and HasLore unchanged.
        /// </summary>
        public void HideGlossary()
        {
            GlossaryManager.gameObject.SetActive(false);
        }

        public void HideLore()
        {
            LoreManager.gameObject.SetActive(false);
        }

        public void HideTutorialTooltip()
        {
            TutorialTooltips.TutorialTooltip.SetActive(false);
        }

        /// <summary>
        /// Builds up to four glossary entries from the card's start effects, skipping effects
        /// without a glossary description. Example: effects a, b, c, d, e, f where b has none give
        /// a, c, d, e. A card must already be loaded. The panel is shown even when no entry was
        /// found, but HasGlossary becomes true only for a non-empty list.
        /// </summary>
        public void ShowBasicGlossary(bool xSwap)
        {
            int count = 0;
            int max = 4;
            List<GlossaryItemDescription> glossary = new List<GlossaryItemDescription>();
            foreach (var ef in _card.CompressedCard.StartEffects)
            {
                string description = UnitySingleton<Glossary>.Instance.EffectWithKey(ef);
                if (string.IsNullOrEmpty(description))
                {
                    continue;
                }
                glossary.Add(new GlossaryItemDescription(ef, description));
                count++;
                if (count >= max)
                {
                    break;
                }
            }
            if (GlossaryManager != null)
            {
                GlossaryManager.gameObject.SetActive(true);
                GlossaryManager.SetDescription(this, glossary.ToArray(), _actionsBinder, xSwap);
            }
            HasGlossary = GlossaryManager != null && glossary != null && glossary.Count > 0;
        }

        /// <summary>
        /// Lore text is looked up under the card's string id plus "_lore", and only for cards with
        /// at least one copy in the user's collection; otherwise the description stays empty and no
        /// lore shows. Lore is also withheld whenever the loaded scene is "GameScene". This method
        /// only shows the panel, so callers hide it first.
        /// </summary>
        public void ShowBasicLore()
        {
            string loreDesp = string.Empty;
            if (_card.CompressedCard.CountInUserCollection > 0)
            {
                loreDesp = SimpleSingleton<Strings>.Instance.GetString(_card.CompressedCard.StringId + "_lore");
            }
            LoreItemDescription lore = new LoreItemDescription(_card.CompressedCard.Name, loreDesp);
            bool hasLore = LoreManager != null && !string.IsNullOrEmpty(lore.Description) &&
                           SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() != "GameScene";
            if (hasLore)
            {
                LoreManager.gameObject.SetActive(true);
                LoreManager.SetDescription(lore);
            }
            HasLore = hasLore;
        }

        /// <summary>
        /// Loads a card with panel contents supplied by the caller; rolldown must not be null. A
        /// non-empty rolldown shows its panel, while an empty one leaves the panel's visibility as
        /// it was. The glossary manager receives the array even when it is empty. Lore follows the
        /// ShowBasicLore scene rule, is also withheld when xSwap is set, and its panel is hidden
        /// when it does not qualify.
        /// </summary>
        public void InitUnitCard(Data.Card card, List<RolldownPanel.RolldownPanelItem> rolldown, GlossaryItemDescription[] glossary, LoreItemDescription lore, bool xSwap = false)
        {
            if (card == null || this.Card != card)
            {
                _card = card;
                if (NoSingleton<GameManager>.HasInstance() && NoSingleton<GameManager>.Instance.IsTutorialGame)
                {
                    TutorialTooltips.TutorialTooltip.SetActive(true);
                    TutorialTooltips.TutorialTooltipCost.SetActive(true);
                    TutorialTooltips.TutorialTooltipStats.SetActive(_card != null && _card.IsUnit);
                }
                var compositeCard = this.GetComponent<GameCompositeCard>();
                compositeCard.UpdateGameCard(card);
                // The faction glow is applied only for a real card, after UpdateGameCard has
                // rebuilt the face.
                if (card != null)
                {
                    compositeCard.Card.ActiveEffect.ActivateFactionGlow(card.Faction);
                }

                if (rolldown.Count > 0)
                {
                    Rolldown.gameObject.SetActive(true);
                }
                Rolldown.SetDescription(rolldown);
                if (GlossaryManager != null)
                {
                    if (glossary != null && glossary.Length > 0)
                    {
                        GlossaryManager.gameObject.SetActive(true);
                    }
                    GlossaryManager.SetDescription(this, glossary, _actionsBinder, xSwap);
                }
                HasGlossary = GlossaryManager != null && glossary != null && glossary.Length > 0;

                bool hasLore = LoreManager != null && lore != null && !string.IsNullOrEmpty(lore.Description) && !xSwap &&
                                SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() != "GameScene";
                if (hasLore)
                {
                    if (lore != null && !string.IsNullOrEmpty(lore.Description))
                    {
                        LoreManager.gameObject.SetActive(true);
                    }
                    LoreManager.SetDescription(lore);
                }
                else if (LoreManager != null)
                {
                    LoreManager.gameObject.SetActive(false);
                }
                HasLore = hasLore;
            }
        }

        /// <summary>
        /// A null or empty list hides the rolldown without passing it to the panel.
        /// </summary>
        public void InitRolldown(List<RolldownPanel.RolldownPanelItem> rolldown)
        {
            if (rolldown != null && rolldown.Count > 0)
            {
                Rolldown.gameObject.SetActive(true);
                Rolldown.SetDescription(rolldown);
            }
            else
            {
                Rolldown.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Binds the preview to a source card; card must not be null. It reloads only when there is
        /// no parent yet or the new one wraps a different Data.Card. The old parent is released
        /// before the new one is captured, so each capture is matched by one release.
        /// </summary>
        public void InitParentCard(GameCompositeCard card, 
            List<RolldownPanel.RolldownPanelItem> rolldown, bool xSwap = false)
        {
            if (ParentCard == null || ParentCard.Card.Card != card.Card.Card)
            {
                if (ParentCard != null)
                {
                    ReleaseParentCard();
                }
                ParentCard = card;
                CaptureParentCard();
                _card = card.Card.Card;
                if (NoSingleton<GameManager>.HasInstance() && NoSingleton<GameManager>.Instance.IsTutorialGame)
                {
                    TutorialTooltips.TutorialTooltip.SetActive(true);
                    TutorialTooltips.TutorialTooltipCost.SetActive(true);
                    TutorialTooltips.TutorialTooltipStats.SetActive(_card != null && _card.IsUnit);
                }
                this.GetComponent<GameCompositeCard>().UpdateGameCard(_card);
                if (rolldown != null && rolldown.Count > 0)
                {
                    Rolldown.gameObject.SetActive(true);
                    Rolldown.SetDescription(rolldown);
                }
                else
                {
                    Rolldown.gameObject.SetActive(false);
                }

                // Glossary and lore are hidden first, then shown again from the card's own data;
                // lore is skipped when xSwap is set.
                if (GlossaryManager != null)
                {
                    GlossaryManager.gameObject.SetActive(false);
                }
                ShowBasicGlossary(xSwap);
                if (LoreManager != null)
                {
                    LoreManager.gameObject.SetActive(false);
                }
                if (!xSwap)
                {
                    ShowBasicLore();
                }
            }
        }

        /// <summary>
        /// Requires ParentCard to be set; InitParentCard calls this right after assigning it.
        /// </summary>
        public void CaptureParentCard()
        {
            ParentCard.DoWhenCaptured(this);
        }

        /// <summary>
        /// Clearing ParentCard makes a second call do nothing, so a parent is released only once.
        /// </summary>
        public void ReleaseParentCard()
        {
            if (ParentCard == null)
            {
                return;
            }
            ParentCard.DoWhenReleased(this);
            ParentCard = null;
        }

        /// <summary>
        /// Destroy(this) removes only this component, leaving its game object and the card face in
        /// place.
        /// </summary>
        public void RemoveCard()
        {
            Destroy(this);
        }

        private int i;

        /// <summary>
        /// GetComponentsInChildren returns the object itself plus all descendants, inactive ones
        /// included. The self entry is skipped, since recursing on it would never end.
        /// </summary>
        public void SetLayerRecursively(GameObject go, int layerNumber)
        {
            go.layer = layerNumber;
            foreach (Transform child in go.GetComponentsInChildren<Transform>(true))
            {
                if (child != go.transform)
                {
                    SetLayerRecursively(child.gameObject, layerNumber);
                }
            }
        }

        /// <summary>
        /// Has effect only the first time. It moves the whole hierarchy to layer 11, turns off
        /// every BoxCollider so the copy stops receiving physics raycasts and mouse events, doubles
        /// the face's scale and flags it as a preview. Setting _isPreview also starts the tilt in
        /// Update.
        /// </summary>
        public void ConvertToPreview()
        {
            if (!_isPreview)
            {
                _isPreview = true;
                i = 0;
                SetLayerRecursively(gameObject, 11);
                foreach (BoxCollider collider in GetComponentsInChildren<BoxCollider>(true))
                {
                    collider.enabled = false;
                }
                GetComponent<GameCompositeCard>().Card.transform.localScale = new Vector3(2, 2, 2);
                GetComponent<GameCompositeCard>().Card.IsPreview = true;
            }
        }

        /// <summary>
        /// Must be called before a glossary is shown, since the binder is read at that point.
        /// </summary>
        public void SetActionBinder(UserActionsBinder actionBinder)
        {
            _actionsBinder = actionBinder;
        }
    }
}
