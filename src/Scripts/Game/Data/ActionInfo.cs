/*
 * Reads a played action's initiator, target and card id from its server message. When performed,
 * it only writes a one-line text of the action to the game-event log and changes nothing on the
 * board. GetCardId exposes the same card id to callers that handle any game action.
 */
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Log;

namespace Assets.Scripts.Game.Data
{
    /// <summary>
    /// Describes the action being played: who started it, what it targets and which card or
    /// ability it comes from. It is logged for the battle history.
    /// </summary>
    public class ActionInfo : GameAction
    {
        private string _targetFrom;
        private string _targetTo;
        private string _cardId;

        public ActionInfo()
        {
        }

        public string TargetFrom
        {
            get { return _targetFrom; }
        }

        public string TargetTo
        {
            get { return _targetTo; }
        }

        public string CardId
        {
            get { return _cardId; }
        }

        public override IResponse Init(JSONObject json)
        {
            base.Init(json);
            // When a key is missing, its callback sets the field to null, so the field never keeps
            // a value from an earlier Init.
            json.GetField(ref _targetFrom, TYPE_KEY_TARGET_FROM, s => _targetFrom = null);
            json.GetField(ref _targetTo, TYPE_KEY_TARGET_TO, s => _targetTo = null);
            json.GetField(ref _cardId, TYPE_KEY_UNIQUE_STRING_ID, s => _cardId = null);
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new ActionInfo();
        }

        public override void Perfom()
        {
            ScLogger.I(GetDescription(), ScLogger.ModuleType.GameEvent);
        }

        public override string GetCardId()
        {
            return _cardId;
        }

        public override string GetDescription()
        {
            // Null parts are added as empty text, so card "c1" sent from "x" with no target gives
            // "action c1 from x to ".
            return "action " + _cardId + " from " + _targetFrom + " to " + _targetTo;
        }
    }
}
