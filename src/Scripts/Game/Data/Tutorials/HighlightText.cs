/*
 * Reads a tutorial step that makes one text element on a unit, hero unit or weapon pulse through
 * the tutorial popup. Init stores the target uid and the element id. Perfom finds the target by
 * uid, asks each matching component for the text with that id and hands its game object to the
 * popup.
 */
using Assets.Scripts.Configs;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Game.Tutorial;
using Assets.Scripts.Game.Window;
using P31RestKit;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace Assets.Scripts.Game.Data.Tutorials
{
    public class HighlightText: BaseResponse
    {
        private string _uid;
        private string _elementId;
        private bool _hideOnClick;

        #region Implementation of IResponse

        public override IResponse Init(JSONObject json)
        {
            json.GetField(ref _uid, "uid", s => _uid = null);
            json.GetField(ref _elementId, TYPE_KEY_ELEMENT, s => _elementId = null);
            json.GetField(ref _hideOnClick, TYPE_KEY_HIDE_ON_CLICK, s => _hideOnClick = true);
            json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);

            return this;
        }

        public override IResponse CreateInstance()
        {
            return new HighlightText();
        }

        public override void Perfom()
        {
            var target = NoSingleton<GameManager>.Instance.GetGameObjectByTargetID(_uid);
            // An unknown uid ends the step without any pulse.
            if (target == null)
            {
                return;
            }

            // The three component checks are independent, so an object carrying more than one of
            // them gets one pulse per matching component.
            if (target.GetComponent<GameUnit>())
            {
                var unit = target.GetComponent<GameUnit>();
                var text = unit.GetTextWithId(_elementId);

                UnitySingleton<TutorialPopup>.Instance.AddTextPulseAlpha(text.gameObject);
            }

            if (target.GetComponent<GameHeroUnit>())
            {
                var unit = target.GetComponent<GameHeroUnit>();
                var text = unit.GetTextWithId(_elementId);

                UnitySingleton<TutorialPopup>.Instance.AddTextPulseAlpha(text.gameObject);
            }

            if (target.GetComponent<GameWeapon>())
            {
                var weapon = target.GetComponent<GameWeapon>();
                // The weapon lookup already returns a GameObject, and calling .gameObject on it
                // yields the same object.
                GameObject text = weapon.GetTextWithId(_elementId);

                UnitySingleton<TutorialPopup>.Instance.AddTextPulseAlpha(text.gameObject);
            }
        }
        #endregion
    }
}
