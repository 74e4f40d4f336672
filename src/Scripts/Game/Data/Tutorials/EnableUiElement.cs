/*
 * Tutorial command that switches a UI element on or off by uid. turn_switch blocks or unblocks
 * ending the turn. tutorial_hints shows or hides the friendly tooltip of the unit found by the
 * element target id. Any other uid does nothing.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;

// ReSharper disable once CheckNamespace
namespace Assets.Scripts.Game.Data.Tutorials
{
    public class EnableUiElement : BaseResponse
    {
        private string _uid;
        private bool _enable;
        private string _element;

        public EnableUiElement()
        {
        }

        public override IResponse Init(JSONObject json)
        {
            json.GetField(ref _uid, "uid", s => _uid = null);
            json.GetField(ref _element, TYPE_KEY_ELEMENT, s => _element = null);
            // Enable defaults to true when absent.
            json.GetField(ref _enable, TYPE_KEY_ENABLE, s => _enable = true);
            json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);

            return this;
        }

        public override IResponse CreateInstance()
        {
            return new EnableUiElement();
        }

        public override void Perfom()
        {
            if (_uid == "turn_switch")
            {
                // Blocking is the inverse of enable, so enable false blocks ending the turn.
                NoSingleton<GameManager>.Instance.BlockEndTurn = !_enable;
            }
            if (_uid == "tutorial_hints")
            {
                var unit = NoSingleton<GameManager>.Instance.GetGameObjectByTargetID(_element).GetComponent<GameUnit>();
                unit.TutorialTooltipFriend.SetActive(_enable);
            }
        }
    }
}
