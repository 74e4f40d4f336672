using System.Collections.Generic;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
    /// <summary>
    /// A unit attacks another object. Damage messages of the same batch that carry the same uid
    /// are attached to Damages by Messages, so the hit is animated once with the attack.
    /// </summary>
    public class AttackAction : GameAction
    {
        private string _uid;
        private string _targetFrom;
        private string _targetTo;
        private readonly List<DamageAction> _damages = new List<DamageAction>();

        public AttackAction()
        {
        }

        public string Uid
        {
            get { return _uid; }
        }

        public string TargetFrom
        {
            get { return _targetFrom; }
        }

        public string TargetTo
        {
            get { return _targetTo; }
        }

        public List<DamageAction> Damages
        {
            get { return _damages; }
        }

        public override IResponse Init(JSONObject json)
        {
            base.Init(json);
            json.GetField(ref _uid, TYPE_KEY_UID, s => _uid = null);
            json.GetField(ref _targetFrom, TYPE_KEY_TARGET_FROM, s => _targetFrom = null);
            json.GetField(ref _targetTo, TYPE_KEY_TARGET_TO, s => _targetTo = null);
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new AttackAction();
        }

        public override void Perfom()
        {
            GameManager.Instance.OnAttack(this);
        }

        public override float GetTime()
        {
            return 0.5f * GameManager.Instance.TimeScaler;
        }

        public override string GetDescription()
        {
            return _targetFrom + " attacks " + _targetTo;
        }
    }
}
