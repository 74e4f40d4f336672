/*
 * Describes a unit being put onto the board: from and to points, the unit, a card id and a source
 * label. Init reads these from server JSON through the "coordinates" and unit factories.
 * CreateDeploy builds one locally from a Card, and Perfom passes the action to
 * GameManager.Instance.OnUnitDeploy.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
    public class DeployAction : GameAction
    {
        private Unit _unit;        
        private Point _targetFrom;
        private Point _targetTo;
        private string _cardId;
        private string _source;

        public DeployAction()
        { }

        public Point TargetFrom
        {
            get { return _targetFrom; }
            set { _targetFrom = value; }
        }

        public Point TargetTo
        {
            get { return _targetTo; }
            set { _targetTo = value; }
        }

        public Unit Unit
        {
            get { return _unit; }
            set { _unit = value; }
        }

        public string Source
        {
            get { return _source; }
            set { _source = value; }
        }

        public string CardId
        {
            get { return _cardId; }
            set { _cardId = value; }
        }

        /// <summary>
        /// Both points are built by the "coordinates" factory and the unit by the unit factory. A
        /// missing cardId or source becomes null.
        /// </summary>
        public override IResponse Init(JSONObject json)
        {
            TargetFrom = (Point)GlobalManager.Instance.Requests["coordinates"].Create(json[TYPE_KEY_TARGET_FROM], false);
            TargetTo = (Point)GlobalManager.Instance.Requests["coordinates"].Create(json[TYPE_KEY_TARGET_TO], false);
            
            json.GetField(ref _cardId, TYPE_KEY_CARDID, s => _cardId = null);

            var unitJson = json[TYPE_KEY_UNIT];
            Unit = (Unit)GlobalManager.Instance.Requests[TYPE_KEY_UNIT].Create(unitJson, false);
            
            json.GetField(ref _source, TYPE_KEY_SOURCE, s => _source = null);

            json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);         
            
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new DeployAction();
        }

        public override void Perfom()
        {
            GameManager.Instance.OnUnitDeploy(this);
        }
        

        /// <summary>
        /// Multiplying by zero makes the delay 0 whatever TimeScaler is.
        /// </summary>
        public override float GetTime()
        {
            return 0f * GameManager.Instance.TimeScaler;
        }

        public override string GetDescription()
        {
            return "unit " + Unit + " was deployed to " + TargetTo;
        }

        /// <summary>
        /// Builds unit JSON from the card's ResponseJson and Id, then copies the card's ParentId
        /// onto the new unit's card. CardId is set to the empty string rather than left null.
        /// </summary>
        public static DeployAction CreateDeploy(Card card, Point from, Point to, string source)
        {
            var deployAction = new DeployAction();
            var unitJson = Unit.CreateFromCard(card.ResponseJson, card.Id);
            deployAction.Unit = (Unit)GlobalManager.Instance.Requests[TYPE_KEY_UNIT].Create(unitJson, false);
            deployAction.Unit.Card.ParentId = card.ParentId;
            deployAction.TargetTo = to;
            deployAction.Source = source;
            deployAction.CardId = string.Empty;
            return deployAction;
        }

    }
}
