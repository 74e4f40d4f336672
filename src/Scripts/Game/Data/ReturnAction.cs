/*
 * Parses a game event in which a unit is returned, either to a hand or to a hero given by id.
 * Perfom passes the whole object to GameManager.OnReturnUnit, which reads the Unit, ToHand and
 * ToHeroId properties.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Enums;

namespace Assets.Scripts.Game.Data
{
	public class ReturnAction : GameAction
	{
		public override Interfaces.IResponse Init(JSONObject json)
		{
			JSONObject unitJson = json[BaseResponse.TYPE_KEY_UNIT];
			// The unit is built by the prototype registered under the same key as its JSON field.
			this._unit = (Unit)SimpleSingleton<GlobalManager>.Instance.Requests[BaseResponse.TYPE_KEY_UNIT].Create(unitJson, false);
			json.GetField(ref this._type, BaseResponse.TYPE_KEY_TYPE, delegate(string s)
			{
				this._type = null;
			});
			json.GetField(ref this._hand, "hand", delegate(string s)
			{
				this._hand = false;
			});
			// A missing "_to_hero" leaves ToHeroId null.
			json.GetField(ref this._toHeroId, "_to_hero", delegate(string s)
			{
				this._toHeroId = null;
			});
			return this;
		}

		public Unit Unit
		{
			get
			{
				return this._unit;
			}
		}

		public bool ToHand
		{
			get
			{
				return this._hand;
			}
		}

		public string ToHeroId
		{
			get
			{
				return this._toHeroId;
			}
		}

		public override Interfaces.IResponse CreateInstance()
		{
			return new ReturnAction();
		}

		public override void Perfom()
		{
			NoSingleton<GameManager>.Instance.OnReturnUnit(this);
		}

		public override string GetDescription()
		{
			// Uses the unit's string conversion, for example "<unit> returned".
			return this._unit + " returned";
		}

		private Unit _unit;

		private bool _hand;

		private string _toHeroId;
	}
}
