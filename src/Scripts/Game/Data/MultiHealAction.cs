/*
 * Groups several heal events into one action. Init builds a HealAction for each entry of "list"
 * through the "heal" prototype. Perfom hands each one to the game manager's heal handler in order
 * instead of calling the heal's own Perfom.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
	public class MultiHealAction : GameAction
	{
		private readonly List<HealAction> _healList = new List<HealAction>();

		public MultiHealAction()
		{
		}

		public override IResponse Init(JSONObject json)
		{
			for (var i = 0; i < json["list"].Count; ++i)
			{
				var item = SimpleSingleton<GlobalManager>.Instance.Requests["heal"].Create(json["list"][i], false);
				// The cast throws if the "heal" prototype creates a different type.
				this._healList.Add((HealAction)item);
			}

			json.GetField(ref this._type, TYPE_KEY_TYPE, delegate
			{
				this._type = null;
			});

			return this;
		}

		public override IResponse CreateInstance()
		{
			return new MultiHealAction();
		}

		public override void Perfom()
		{
			foreach (var healAction in this._healList)
			{
				// Heals are handed over one by one in list order.
				NoSingleton<GameManager>.Instance.OnHeal(healAction);
			}
		}

		public override string GetDescription()
		{
			var description = string.Empty;

			foreach (var healAction in this._healList)
			{
				// Descriptions are joined with no separator.
				description += healAction.GetDescription();
			}

			return description;
		}
	}
}
