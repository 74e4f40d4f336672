/*
 * Shows a short-lived preview of the board element the player is touching and hides it once the
 * touch stops. ShowPreview is expected to be called every frame while the touch lasts. It rebuilds
 * the preview only when the unit changes, and LateUpdate removes it on the first frame without a
 * call. InternalShowPreview picks the content from the unit's runtime type, filling either the
 * card preview or the module info panel. It then places that panel under CardPreviewAnchor through
 * ConfigureCardPreviewWithAnchor, or in world space when no anchor is set.
 */
#region usings

using System;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Cards.Glossary;
using Assets.Scripts.Game.Cards.Lore;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Localization;
using Assets.Scripts.UI.Indents;
using Assets.Scripts.UI.Tooltips;
using Holoville.HOTween;
using UnityEngine;

#endregion

namespace Assets.Scripts.Game
{
    public class GamePreviewManager : MonoBehaviour
    {
        /// <summary>
        /// Duration in seconds of the pop-in scale tweens; the slide tweens for hand cards, cyphers
        /// and weapons use a fixed 2 seconds instead.
        /// </summary>
        private float _scaleAnimationDurationTime = 0.2f;
        /// <summary>
        /// Horizontal anchor fractions, where 0 is the left edge and 1 the right. A unit flagged as
        /// on the right side gets its preview at _leftAnchor, and any other board unit gets it at
        /// _rightAnchor, so the preview appears on the opposite half.
        /// </summary>
        [SerializeField] private float _leftAnchor = 0.3f;
        [SerializeField] private float _rightAnchor = 0.7f;
        /// <summary>
        /// The running tween is kept so RemovePreview can kill it. Otherwise a tween started for
        /// the previous preview would keep driving the transform after the panel is reused.
        /// </summary>
        private Tweener _currentAction;
        /// <summary>
        /// ShowPreview compares against this to skip rebuilding. RemovePreview clears it so the
        /// next ShowPreview always rebuilds.
        /// </summary>
        private BaseGameUnit _currentUnitForPreview;

        /// <summary>
        /// Set by ShowPreview and consumed by LateUpdate, so it only survives one frame.
        /// </summary>
        private bool _showPreview;
        private GameCardPreview _gameCardPreview;
        private ModuleInfo _moduleInfo;

        public GameCardPreview GameCardPreview
        {
            get { return _gameCardPreview; }
        }

        public GameObject CardPreviewAnchor;

        /// <summary>
        /// Must run before the first LateUpdate, because LateUpdate calls RemovePreview, which uses
        /// both objects without checks.
        /// </summary>
        public void Init(GameCardPreview gameCardPreview, ModuleInfo moduleInfo)
        {
            _gameCardPreview = gameCardPreview;
            _moduleInfo = moduleInfo;
        }

        /// <summary>
        /// Runs on every frame in which nothing is previewed, not only after a preview was shown.
        /// It hides both panels whichever one was active.
        /// </summary>
        private void RemovePreview()
        {
            if (_currentAction != null)
            {
                _currentAction.Kill();
                _currentAction = null;
            }

            _gameCardPreview.ReleaseParentCard();
            _gameCardPreview.gameObject.SetActive(false);
            _moduleInfo.gameObject.SetActive(false);
            _currentUnitForPreview = null;
        }

        /// <summary>
        /// Parents the chosen panel under CardPreviewAnchor and starts its entry tween. It then
        /// moves the anchor rect horizontally, so the preview's screen position comes only from the
        /// anchor fractions.
        /// </summary>
        private void ConfigureCardPreviewWithAnchor(BaseGameUnit unit, Vector2 position, bool needModulePrefab, bool isCardOnHand, bool unitOnTheRightSide)
        {
            // Устанавливаем необходимый якорь или в руке, или на поле. Якорь перемещается в зависимости от той стороны, на котороый расположена карта
            if (needModulePrefab)
            {
                _moduleInfo.gameObject.transform.parent = CardPreviewAnchor.transform;
                _moduleInfo.transform.localScale = new Vector3(.001f, .001f, 1f);
                _currentAction = HOTween.To(_moduleInfo.transform, _scaleAnimationDurationTime, "localScale", new Vector3(2f, 2f, 1f), false, EaseType.EaseOutBack);
                _moduleInfo.transform.localPosition = new Vector3(0, 0, 0);
            }
            else
            {
                _gameCardPreview.gameObject.transform.parent = CardPreviewAnchor.transform;
                // With a rolldown, the card is shrunk so that its height plus the extra rolldown
                // fits the plain card height, and it is shifted up by half the scaled extra. For
                // example, height 400, rolldown 150 and minimum 50 give p_scale = 400 / 500 = 0.8
                // and p_posY = 0.8 × 100 / 2 = 40.
                var p_scale = _gameCardPreview.HasRolldown ? (_gameCardPreview.GetHeight()) / (_gameCardPreview.GetHeight() + _gameCardPreview.GetRolldownHeight() - _gameCardPreview.GetRolldownMinSize()) : 1;
                var p_posY = _gameCardPreview.HasRolldown ? p_scale * (_gameCardPreview.GetRolldownHeight() - _gameCardPreview.GetRolldownMinSize()) / 2 : 0;

                // Hand cards start 35 below p_posY at full size, then slide up by a relative 28
                // over 2 seconds. Board cards instead pop from near-zero scale to p_scale.
                if (isCardOnHand)
                {
                    _gameCardPreview.transform.localPosition = new Vector3(0, p_posY - 35, 0);
                    _gameCardPreview.transform.localScale = new Vector3(p_scale, p_scale, 1f);
                    _currentAction = HOTween.To(_gameCardPreview.transform, 2f, "localPosition", new Vector3(0, 28, 0), true);
                }
                else
                {
                    _gameCardPreview.transform.localPosition = new Vector3(0, p_posY, 0);
                    _gameCardPreview.transform.localScale = new Vector3(0.001f, 0.001f, 1f);
                    _currentAction = HOTween.To(_gameCardPreview.transform, _scaleAnimationDurationTime, "localScale", new Vector3(p_scale, p_scale, 1f), false, EaseType.EaseOutBack);
                }
            }

            // anchorMin and anchorMax are set to the same point, and anchoredPosition is zero, so
            // the preview centre sits at that fraction of the parent width and at mid-height.
            var p_anchorRect = CardPreviewAnchor.transform.GetComponent<RectTransform>();

            // For hand cards the fraction follows the touch. For example, x = 480 on a 1920-wide
            // screen gives 0.25.
            if (isCardOnHand)
            {
                p_anchorRect.anchorMin = new Vector2(position.x / Screen.width, 0.5f);
                p_anchorRect.anchorMax = new Vector2(position.x / Screen.width, 0.5f);
                p_anchorRect.anchoredPosition = new Vector2(0, 0);
            }
            else if (unitOnTheRightSide)
            {
                p_anchorRect.anchorMin = new Vector2(_leftAnchor, 0.5f);
                p_anchorRect.anchorMax = new Vector2(_leftAnchor, 0.5f);
                p_anchorRect.anchoredPosition = new Vector2(0, 0);
            }
            else
            {
                p_anchorRect.anchorMin = new Vector2(_rightAnchor, 0.5f);
                p_anchorRect.anchorMax = new Vector2(_rightAnchor, 0.5f);
                p_anchorRect.anchoredPosition = new Vector2(0, 0);
            }
        }

        /// <summary>
        /// The type checks are separate ifs, not else-ifs, so a unit matching several types runs
        /// each matching block in order. p_isRightSide set in one block also feeds the later ones.
        /// </summary>
        private void InternalShowPreview(BaseGameUnit unit, Vector2 position)
        {
            _currentUnitForPreview = unit;
            // At first a unit counts as right-side only on small screens and past 60% of the
            // width. The GameUnit block replaces this with a plain 40% threshold.
            bool p_isRightSide = Versions.IsSmallScreen && position.x / Screen.width > 0.6f;

            Vector3 pos;
            // A GameCard is previewed only when it belongs to a composite card; other GameCards
            // get nothing from this block.
            if (unit is GameCard && (unit as GameCard).RelatedCompositeCard != null)
            {
                // Show card ONLY IF IT'S IN CombinedCard!
                UnitySingleton<AudioStorage>.Instance.PlayCardTouch();

                _gameCardPreview.gameObject.SetActive(true);
                _gameCardPreview.InitCard((unit as GameCard).Card);

                if (CardPreviewAnchor != null)
                {
                    _gameCardPreview.InitParentCard(unit.RelatedCompositeCard, unit.RelatedCompositeCard.Card.Card.GetStatus(), p_isRightSide);
                    ConfigureCardPreviewWithAnchor(unit, position, false, true, p_isRightSide);
                }
                else
                {
                    // Without an anchor, the preview goes 300 world units above the unit, clamped
                    // so y is never below -290. It then slides up by a relative 28.
                    pos = unit.transform.position + new Vector3(0, 300, 0);
                    if (pos.y < -290) pos.y = -290;
                    _gameCardPreview.transform.position = pos;
                    _currentAction = HOTween.To(_gameCardPreview.transform, 2f, "localPosition", new Vector3(0, 28, 0), true);
                    _gameCardPreview.transform.localScale = new Vector3(1, 1, 1);
                    _gameCardPreview.InitParentCard(unit.RelatedCompositeCard, unit.RelatedCompositeCard.Card.Card.GetStatus(), false);
                }
            }

            if (unit is GameUnit && (unit as GameUnit).Unit != null)
            {
                p_isRightSide = position.x / Screen.width > 0.4f;

                var unitAsUnit = (GameUnit) unit;
                // Reads the local depth of the unit's grandparent transform. When it is more than
                // 1 from zero, the method returns before anything is shown.
                var p_unitPos = unit.NearestParent.transform.parent.transform.localPosition;

                if (Math.Abs(p_unitPos.z) > 1f)
                    return;

                _gameCardPreview.gameObject.SetActive(true);

                var p_lore = string.Empty;

                // Lore text is looked up only when the user owns at least one copy of the card;
                // otherwise LoreItemDescription gets an empty string.
                if (unitAsUnit.Unit.Card.CompressedCard.CountInUserCollection > 0)
                {
                    p_lore = SimpleSingleton<Strings>.Instance.GetString(unitAsUnit.Unit.Card.CompressedCard.StringId + "_lore");
                }

                // The last argument is true only on small screens when the unit is in the left 40%
                // of the width.
                _gameCardPreview.InitUnitCard(unitAsUnit.Unit.Card, unitAsUnit.Unit.GetStatus(), unitAsUnit.Unit.GetGlossary(),
                                              new LoreItemDescription(unitAsUnit.Unit.Card.CompressedCard.Name, p_lore), Versions.IsSmallScreen && !p_isRightSide);

                if (CardPreviewAnchor != null)
                {
                    ConfigureCardPreviewWithAnchor(unit, position, false, false, p_isRightSide);
                }
                else
                {
                    var p_cam = tk2dCamera.CameraForLayer(0).GetComponent<Camera>();
                    // The visible height at the unit's depth is 2 · z · tan(fov / 2), and the
                    // camera aspect turns it into width. For example, z = 1000 and fov = 60 give
                    // about 1155.
                    var p_worldScreenHeight = 2.0 * unitAsUnit.transform.position.z * Mathf.Tan(p_cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
                    var p_worldScreenWidth = p_worldScreenHeight * p_cam.aspect;
                    _gameCardPreview.transform.position = unitAsUnit.transform.position + new Vector3(340, 40, 0);
                    var p_posiCardPreview = _gameCardPreview.transform.position;
                    // Horizontally only the right edge is clamped; vertically both edges are
                    // clamped, using separate bottom and top half heights.
                    if (p_posiCardPreview.x > p_worldScreenWidth/2 - _gameCardPreview.GetHalfWidth())
                    {
                        p_posiCardPreview.x = (float) (p_worldScreenWidth/2 - _gameCardPreview.GetHalfWidth());
                    }
                    if (p_posiCardPreview.y - _gameCardPreview.GetHalfHeightBot() < -p_worldScreenHeight / 2)
                    {
                        p_posiCardPreview.y= (float)(-(p_worldScreenHeight / 2 - _gameCardPreview.GetHalfHeightBot()));
                    }
                    if (p_posiCardPreview.y > p_worldScreenHeight / 2 - _gameCardPreview.GetHalfHeightTop()  )
                    {
                        p_posiCardPreview.y = (float)(p_worldScreenHeight / 2 - _gameCardPreview.GetHalfHeightTop());
                    }
                    _gameCardPreview.transform.position = p_posiCardPreview;
                    // The scale tween is relative, so it adds 1 to the starting 0.0001 and ends
                    // just above 1.
                    _gameCardPreview.transform.localScale = new Vector3(.0001f, .0001f, 1);
                    _currentAction = HOTween.To(_gameCardPreview.transform, _scaleAnimationDurationTime, "localScale", new Vector3(1, 1, 1), true,
                                                EaseType.EaseOutBack);
                }
            }
            // The anchored path here uses the initial small-screen side flag, unless the GameUnit
            // block already replaced it.
            if (unit is VisualCypher)
            {
                _gameCardPreview.gameObject.SetActive(true);

                _gameCardPreview.InitCard((unit as VisualCypher).Card);

                if (CardPreviewAnchor != null)
                {
                    ConfigureCardPreviewWithAnchor(unit, position, false, false, p_isRightSide);
                }
                else
                {
                    // Same layout as the unanchored card path, 300 above the unit, but without the
                    // lower clamp and with a relative slide of 35.
                    _gameCardPreview.transform.position = unit.gameObject.transform.position + new Vector3(0, 300, 0);
                    _currentAction = HOTween.To(_gameCardPreview.transform, 2f, "localPosition", new Vector3(0, 35, 0), true);
                    _gameCardPreview.transform.localScale = new Vector3(1, 1, 1);
                }
            }

            if (unit is GameWeapon)
            {
                _gameCardPreview.gameObject.SetActive(true);

                _gameCardPreview.InitCard(Card.FromCompressedCard((unit as GameWeapon).Weapon.Card));

                if (CardPreviewAnchor != null)
                {
                    ConfigureCardPreviewWithAnchor(unit, position, false, false, p_isRightSide);
                }
                else
                {
                    // Weapons below y = 0 get the preview 400 above them, and the rest 400 below,
                    // so the offset always points toward y = 0.
                    if (unit.gameObject.transform.position.y < 0)
                    {
                        _gameCardPreview.transform.position = unit.gameObject.transform.position + new Vector3(0, 400, 0);
                    }
                    else
                    {
                        _gameCardPreview.transform.position = unit.gameObject.transform.position + new Vector3(0, -400, 0);
                    }
                    _currentAction = HOTween.To(_gameCardPreview.transform, 2f, "localPosition", new Vector3(0, 35, 0), true);
                    _gameCardPreview.transform.localScale = new Vector3(1, 1, 1);
                }
            }

            // Abilities use the module info panel instead of the card preview. UpdateModuleInfo
            // fills it after placement on both paths.
            if (unit is GameAbility)
            {
                _moduleInfo.gameObject.SetActive(true);

                if (CardPreviewAnchor != null)
                {
                    ConfigureCardPreviewWithAnchor(unit, position, true, false, p_isRightSide);
                }
                else
                {
                    // SetParent with worldPositionStays false keeps the local values set below
                    // relative to the ability's transform. Enemy and own abilities then get
                    // different fixed offsets.
                    _moduleInfo.transform.SetParent(unit.transform, false);

                    var p_rectTransform = _moduleInfo.transform as RectTransform;
                    p_rectTransform.localScale = new Vector3(0f, 0f, 1f);
                    p_rectTransform.transform.localScale = new Vector3(0, 0, 1);
                    _currentAction = HOTween.To(p_rectTransform.transform, _scaleAnimationDurationTime, "localScale", new Vector3(2, 2, 1), false,
                                                EaseType.EaseOutBack);

                    if ((unit as GameAbility).IsEnemyAbility) p_rectTransform.localPosition = new Vector3(260, -300, -135);
                    else p_rectTransform.localPosition = new Vector3(150, 350, -135);
                }

                _moduleInfo.UpdateModuleInfo((unit as GameAbility).Skill);
            }
        }
        
        /// <summary>
        /// The same unit on later frames only refreshes the flag, so the preview is not rebuilt and
        /// its tweens are not restarted. A different unit first tears down the old preview.
        /// </summary>
        public void ShowPreview(BaseGameUnit unit, Vector2 position)
        {
            if (_currentUnitForPreview != unit)
            {
                RemovePreview();
                InternalShowPreview(unit, position);
            }
            _showPreview = true;
        }

        /// <summary>
        /// Runs after every ShowPreview call made in the frame. A single frame without a call is
        /// enough to remove the preview.
        /// </summary>
        public void LateUpdate()
        {
            //вызывается после всех апдейтов, нужно чтобы обнулить нажатие касания карты
            if (_showPreview)
            {
                _showPreview = false;
                return;
            }

            RemovePreview();
        }
    }
}
