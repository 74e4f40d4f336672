/*
 * Groups several damage events into one action. Init builds a DamageAction for each entry of
 * "list" through the damage prototype. Perfom runs each one in order. The total damage and the
 * combined description add up the parts, which lets a batch's damage sum include every hit in the
 * group.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
	public class MultiDamageAction : GameAction
	{
		private readonly List<DamageAction> _damageList = new List<DamageAction>();

		private readonly float _waitTime = 0.1f;

		public MultiDamageAction()
		{
		}

		public override IResponse Init(JSONObject json)
		{
			for (var i = 0; i < json["list"].Count; ++i)
			{
				var item = SimpleSingleton<GlobalManager>.Instance.Requests[TYPE_KEY_DAMAGE].Create(json["list"][i], false);
				// The cast throws if the registered damage prototype creates a different type.
				this._damageList.Add((DamageAction)item);
			}

			json.GetField(ref this._type, TYPE_KEY_TYPE, delegate
			{
				this._type = null;
			});

			return this;
		}

		public override IResponse CreateInstance()
		{
			return new MultiDamageAction();
		}

		public override void Perfom()
		{
			foreach (var damageAction in this._damageList)
			{
				damageAction.Perfom();
			}
		}

		public override int GetDamage()
		{
			var sum = 0;

			foreach (var action in this._damageList)
			{
				sum += action.GetDamage();
			}

			return sum;
		}

		public override float GetTime()
		{
			// The base wait is scaled by the game's time scaler; with a scaler of 2 it waits 0.2.
			return this._waitTime * NoSingleton<GameManager>.Instance.TimeScaler;
		}

		public override string GetDescription()
		{
			var description = string.Empty;

			foreach (var damageAction in this._damageList)
			{
				// Descriptions are joined with no separator.
				description += damageAction.GetDescription();
			}

			return description;
		}
	}
}
