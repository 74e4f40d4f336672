/*
 * Carries a heal of a given amount from an initiator to a target; Init reads the amount under the
 * power key, and Perfom gives the action to the game manager's heal handler.
 */
using UnityEngine;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
	public class HealAction : GameAction
	{
		private int _heal;
		private string _target;
		private string _initiator;
		
		public HealAction()
		{
		} 
		
		public int Heal
		{
			get { return _heal; }
		}
		
		public string Target
		{
			get { return _target; }
		}

		public string Initiator
		{
			get { return _initiator; }
		}
		
		public override IResponse Init(JSONObject json)
		{
			base.Init(json);

			json.GetField(ref _heal, TYPE_KEY_POWER, s => _heal = 0);

			// Unlike the other fields, the target is read directly by the literal key "target"
			// with no fallback.
			_target = json["target"].str;

			json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);

			json.GetField(ref _initiator, TYPE_KEY_TARGET_FROM, s => _initiator = null);

			return this;
		}

		public override IResponse CreateInstance()
		{
			return new HealAction();
		}

		/// <summary>
		/// Perfoming root game action for health.
		/// </summary>
		public override void Perfom()
		{
			GameManager.Instance.OnHeal(this);
		}
			
		public override string GetDescription()
		{
			return _target + " healed";
		}
	}
}
