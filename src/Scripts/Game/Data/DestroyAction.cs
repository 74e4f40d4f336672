/*
 * Removes a unit or weapon from play. Init builds the target with the factory named by the
 * target's own type field. Perfom routes the target to GameManager by that type, and targets of
 * any other type are ignored.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
    public class DestroyAction : GameAction
    {
        private IResponse _target;

        public DestroyAction()
        { }

        public IResponse Target
        {
            get { return _target; }
        }

        /// <summary>
        /// The target JSON must carry a type field, because its value selects the factory in
        /// GlobalManager.Instance.Requests.
        /// </summary>
        public override IResponse Init(JSONObject json)
        {
            base.Init(json);

            _target = GlobalManager.Instance.Requests[json["target"][TYPE_KEY_TYPE].str].Create(json["target"], false);

            json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);         
            
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new DestroyAction();
        }

        public override void Perfom()
        {
            if (_target.Type == TYPE_KEY_UNIT)
            {
                GameManager.Instance.OnUnitDestroy((Unit)Target, AnimId);
            }
            if (_target.Type == TYPE_KEY_WEAPON)
            {
                GameManager.Instance.OnWeaponDestroy((Weapon)Target);
            }
        }

        /// <summary>
        /// Playback delay of 0.2 scaled by GameManager.Instance.TimeScaler.
        /// </summary>
        public override float GetTime()
        {
            return 0.2f * GameManager.Instance.TimeScaler;
        }

        public override string GetDescription()
        {
            return _target + " destroyed";
        }
    }
}
