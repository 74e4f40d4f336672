/*
 * Undoes an attack in progress on one unit. Perfom finds the unit's game object by the id read in
 * Init, clears its attack flag and sets its position state back to free.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Game.Data;
using UnityEngine;

namespace Assets.Scripts.Game.Data
{
    public class CancelAttackAction : GameAction
    {
        private string _from;

        public CancelAttackAction() { }

        public override IResponse Init(JSONObject json)
        {
            json.GetField(ref _from, TYPE_KEY_TARGET_FROM, s => { _from = null; });
            json.GetField(ref _type, TYPE_KEY_TYPE, s => { _type = null; });

            return this;
        }

        public override IResponse CreateInstance()
        {
            return new CancelAttackAction();
        }

        public override void Perfom()
        {
            // Each lookup step returns quietly when the id, the game object or its BaseGameUnit
            // component is missing.
            if (_from == null)
                return;

            GameObject unitGameObject = NoSingleton<GameManager>.Instance.GetGameObjectByTargetID(_from);
            if (unitGameObject == null)
                return;
            
            BaseGameUnit unit = unitGameObject.GetComponent<BaseGameUnit>();
            if (unit != null)
            {
                unit.AttackInProgress = false;
                unit.SetBusyState(BaseGameUnit.PositionState.Free);
            }
        }

        public override string GetDescription()
        {
            return "Cancel attack: " + _from;
        }

        public override string GetSoundKey()
        {
            return null;
        }
    }
}
