/*
 * Handles the server's answer to a turn change. Init reads the result code and takes the player
 * index from the "signature" field, using -1 when it is missing. Perfom clears the pending turn
 * flag and, depending on the code, advances the turn, inverts it or does nothing.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
	public class NextStep : BaseResponse
	{
		private int _rc;

		private int _playerIndex;

		public NextStep()
		{
		}

		public override IResponse Init(JSONObject json)
		{
			json.GetField(ref this._rc, "rc", delegate
			{
				this._rc = 0;
			});
			json.GetField(ref this._type, TYPE_KEY_TYPE, delegate
			{
				this._type = null;
			});
			json.GetField(ref this._playerIndex, "signature", delegate
			{
				this._playerIndex = -1;
			});

			return this;
		}

		public override IResponse CreateInstance()
		{
			return new NextStep();
		}

		public override void Perfom()
		{
			// Cleared before the switch so the flag is reset for every result code.
			NoSingleton<GameManager>.Instance.NextTurnPending = false;
			switch (this._rc)
			{
			case 0:
				NoSingleton<GameManager>.Instance.OnNextStep(this._playerIndex);
				break;
			case 1:
			// Codes other than 0 and 2 land here too. The turn is inverted only when an index was
			// sent, and the other player's index is passed, so 0 becomes 1.
			default:
				if (this._playerIndex != -1)
				{
					NoSingleton<GameManager>.Instance.InvertStep(this._playerIndex != -1 ? 1 - this._playerIndex : this._playerIndex);
				}
				break;
			// Code 2 leaves the turn unchanged.
			case 2:
				break;
			}
		}
	}
}
