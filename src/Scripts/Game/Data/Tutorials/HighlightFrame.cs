/*
 * Reads a tutorial step that draws a highlight frame around a scene object found by its uid. Init
 * stores the uid, an optional two-value offset and size, and the hide-on-click flag. Perfom looks
 * up the target and adds a frame to the tutorial popup. It sizes the frame from the explicit size,
 * the target's RectTransform, or its card or unit component. It then places the frame at the
 * target's position plus any offset and tells the frame which object to follow.
 */
using Assets.Scripts.Configs;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Game.Scenario;
using Assets.Scripts.Game.Tutorial;
using Assets.Scripts.Game.Window;
using P31RestKit;
using UnityEngine;

namespace Assets.Scripts.Game.Data.Tutorials
{
    /// <summary>
    /// Highlight frame. Hints.
    /// </summary>
    public class HighlightFrame : BaseResponse
    {
        private string _uid;
        private bool _hideOnClick;
        private Vector3? _offset;
        private Vector3? _size;

        #region Implementation of IResponse

        public override IResponse Init(JSONObject json)
        {

            // A missing uid leaves it null; a missing hide-on-click flag defaults to true.
            json.GetField(ref _uid, "uid", s => _uid = null);
            json.GetField(ref _hideOnClick, TYPE_KEY_HIDE_ON_CLICK, s => _hideOnClick = true);
            // Offset and size are reset before parsing, so an absent key gives null rather than a
            // value from an earlier Init on the same instance.
            _offset = null;
            _size = null;
            if (json.HasField(TYPE_KEY_OFFSET))
            {
                // Only the first two array entries are read, as x and y, with z left at 0, so [10,
                // -20] gives (10, -20, 0).
                _offset = new Vector3(json[TYPE_KEY_OFFSET][0].f, json[TYPE_KEY_OFFSET][1].f);
            }
            if (json.HasField(TYPE_KEY_SIZE))
            {
                _size = new Vector3(json[TYPE_KEY_SIZE][0].f, json[TYPE_KEY_SIZE][1].f);
            }
            json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);

            return this;
        }

        public override IResponse CreateInstance()
        {
            return new HighlightFrame();
        }

        public override void Perfom()
        {
            var target = NoSingleton<GameManager>.Instance.GetGameObjectByTargetID(_uid);
            
            // An unknown uid ends the step without adding a frame.
            if (target == null)
            {
                return;
            }
            
            var frame = UnitySingleton<TutorialPopup>.Instance.AddFrame();
            var component = target.GetComponent<RectTransform>();

            // Size precedence is the explicit size first, then RectTransform.sizeDelta, then the
            // card or unit fallback below.
            if (_size != null)
            {
                // костылище тут...
                if (_uid == "preview_glossary")
                {
                    // For the glossary preview, the configured size is changed by a fixed amount
                    // that depends on whether the screen is small.
                    if (Versions.IsSmallScreen)
                        _size += new Vector3(-60, 300, 0);
                    else
                        _size += new Vector3(-262, 100, 0);
                }

                frame.SetSize(_size.Value);
            }
            else if (component != null)
            {
                frame.SetSize(component.sizeDelta);
            }
            else
            {
                if (target.GetComponent<GameCompositeCard>())
                {
                    // This works out to 160 times scale plus 100 by 290 times scale plus 100. At
                    // scale 1 it gives 260 by 390, and at scale 1.5 it gives 340 by 535, so the
                    // frame grows more slowly than the card.
                    frame.SetSize(new Vector3(260 * target.transform.localScale.y - 100 * (target.transform.localScale.y - 1),
                                              390 * target.transform.localScale.y - 100 * (target.transform.localScale.y - 1)));
                }

                if (target.GetComponent<GameUnit>())
                {
                    // This is checked after the card branch, so an object with both components
                    // gets the fixed unit size.
                    frame.SetSize(new Vector3(210f, 270f));
                }
            }

            if (_offset != null)
            {
                if (_uid == "preview_glossary")
                {
                    if (Versions.IsSmallScreen)
                    {
                        if (NoSingleton<GameManager>.Instance.GamePreviewManager.GameCardPreview.GlossaryManager.IfSwapped)
                            _offset += new Vector3(-270, -73, 0);
                        else
                            _offset += new Vector3(208, -73, 0);
                    }
                    else
                        _offset += new Vector3(112, 10, 0);
                }

                // The offset is added in world space, and GetPosition repeats the sum so the frame
                // can track the target if it moves.
                frame.SetPosition(target.transform.position + _offset.Value);
                frame.GetPosition = () => target.transform.position + _offset.Value;
            }
            else
            {
                frame.SetPosition(target.transform.position);
                frame.GetPosition = () => target.transform.position;
            }
            frame.DisableOnClick = _hideOnClick;
            frame.FollowGameObject = target;
            // For a composite card, the frame follows the card's current model rather than the
            // card object itself.
            if (target.GetComponent<GameCompositeCard>() != null)
            {
                frame.FollowGameObject = target.GetComponent<GameCompositeCard>().Card.CardModelCurrent;
            }
        }
        #endregion
    }
}
