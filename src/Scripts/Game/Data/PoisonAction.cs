/*
 * A game action for poison damage. It is parsed from the target id and the power field, and
 * applied by passing the whole action to the game manager.
 */
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
    /// <summary>
    /// Poison damage ticking on a target; the target is both the source and the victim of the
    /// damage effect.
    /// </summary>
    public class PoisonAction : GameAction
    {
        private string _target;
        private int _damage;

        public PoisonAction()
        {
        }

        public string Target
        {
            get { return _target; }
        }

        public int Damage
        {
            get { return _damage; }
        }

        public override IResponse Init(JSONObject json)
        {
            base.Init(json);
            json.GetField(ref _target, TYPE_KEY_TARGET, s => _target = null);
            // The amount comes from the power key; when it is missing the damage is 0.
            json.GetField(ref _damage, TYPE_KEY_POWER, s => _damage = 0);
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new PoisonAction();
        }

        public override void Perfom()
        {
            // The game manager reads Target and Damage from this action.
            GameManager.Instance.OnPoisonDamage(this);
        }

        public override int GetDamage()
        {
            return _damage;
        }

        public override float GetTime()
        {
            // Scaled by the game manager's time scaler; for example, a scaler of 2 gives 0.2
            // seconds.
            return 0.1f * GameManager.Instance.TimeScaler;
        }

        public override string GetDescription()
        {
            return _damage + " poison damage dealed to " + _target;
        }
    }
}
