/*
 * Holds one damage event parsed from JSON: amount, target id, initiator and uid. When performed,
 * it adds the amount to the running total of damage dealt to enemy units if the target unit
 * belongs to another player. It then hands itself to GameManager.OnDamage in every case.
 */
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Engine;
using UnityEngine;

namespace Assets.Scripts.Game.Data
{
	public class DamageAction : GameAction
	{
		private int _damage;
		private string _initiator;
		private string _target;
		private string _uid;

		public DamageAction()
		{
			// Animation is on by default, so GetTime returns a nonzero delay unless a caller turns
			// it off.
			DoAnimation = true;
		}

		public bool DoAnimation { get; set; }

		public int Damage
		{
			get { return _damage; }
		}

		public string Target
		{
			get { return _target; }
		}

		public string Uid
		{
			get { return _uid; }
		}

		public string Initiator
		{
			get { return _initiator; }
		}

		public override IResponse Init(JSONObject json)
		{
			base.Init(json);

			json.GetField(ref _damage, TYPE_KEY_POWER, s => _damage = 0);
			// Unlike the other fields, target is read directly, with no fallback.
			_target = json["target"].str;
			json.GetField(ref _uid, "uid", s => _uid = null);
			json.GetField(ref _initiator, TYPE_KEY_TARGET_FROM, s => _initiator = null);
			json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);

			return this;
		}

		public override IResponse CreateInstance()
		{
			return new DamageAction();
		}

		public override void Perfom()
		{
            GameObject gb = GameManager.Instance.GetGameObjectByTargetID(_target);
            if (gb != null)
            {
                var t = gb.GetComponent<BaseGameUnit>();
                if (t != null)
                {
                    // Counts damage only when the target unit's PlayerIndex differs from the local
                    // player's. If no object or unit is found, it is not counted, but OnDamage
                    // still runs.
                    if (t.PlayerIndex != GameManager.Instance.PlayerIndex)
                    {
                        GameManager.Instance.TotalDamageToEnemyUnits += Damage;
                    }
                }
            }

			GameManager.Instance.OnDamage(this);
		}

		public override int GetDamage()
		{
			return Damage;
		}

		public override float GetTime()
		{
			// Scales a base of 0.1 by TimeScaler, so a TimeScaler of 2 gives 0.2.
			return DoAnimation ? 0.1f*GameManager.Instance.TimeScaler : 0;
		}

		public override string GetDescription()
		{
			return _damage + " damage dealed to " + _target;
		}
	}
}
