/*
 * Applies a refund reply. Init reads the boosters count, falling back to 0, and the money object.
 * Perfom writes both into the cached userstate response.
 */
using UnityEngine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Interfaces;


namespace Assets.Scripts.Steam {
	public class ProceedRefund : BaseResponse {
		private int _boostersCount = 0;
		private JSONObject _money;

		public override IResponse CreateInstance() {
			return new ProceedRefund();
		}

		public override IResponse Init(JSONObject json) {
			base.Init(json);
			json.GetField(ref _boostersCount, "boosters", s => _boostersCount = 0);
			_money = json[BaseResponse.TYPE_KEY_MONEY];
			return this;
		}

		public override void Perfom() {
			UserState state = (UserState)GlobalManager.Instance.Requests["userstate"];

			state.BoostersCount = _boostersCount;
			state.UpdateMoney(_money);
		}
	}
}
