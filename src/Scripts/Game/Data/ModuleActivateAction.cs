/*
 * Represents the play of a card (module) in a match. Init parses the card through the "heroskill"
 * prototype and the optional target through the generic response factory. Perfom records card
 * statistics when the local player played it and always passes the card to the card activation
 * controller.
 */
using Assets.Scripts.Analytics;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
	public class ModuleActivateAction : GameAction
	{
		private IResponse _target;

		private HeroSkill _card;

		private int _index;

		public ModuleActivateAction()
		{
		}

		public override IResponse Init(JSONObject json)
		{
			// With a null "module" value, _card stays null, and later calls receive null.
			if (!json["module"].IsNull)
			{
				this._card = (HeroSkill)SimpleSingleton<GlobalManager>.Instance.Requests["heroskill"].Create(json["module"], false);
			}

			if (json.HasField("target") && !json["target"].IsNull)
			{
				this._target = SimpleSingleton<GlobalManager>.Instance.CreateResponse(json["target"]);
			}

			json.GetField(ref this._type, TYPE_KEY_TYPE, delegate
			{
				this._type = null;
			});
			json.GetField(ref this._index, TYPE_KEY_INDEX, delegate
			{
				this._index = 0;
			});

			return this;
		}

		public override IResponse CreateInstance()
		{
			return new ModuleActivateAction();
		}

		public override void Perfom()
		{
			if (this._card != null && this._index == NoSingleton<GameManager>.Instance.PlayerIndex)
			{
				// Passes the current step, the player's own hp and the opponent's hp. The opponent
				// is found as 1 - PlayerIndex, which assumes two players indexed 0 and 1.
				SimpleSingleton<MatchStatistics>.Instance.UseCard(this._card, NoSingleton<GameManager>.Instance.BoardState.StepNumber, NoSingleton<GameManager>.Instance.BoardState.Heroes[NoSingleton<GameManager>.Instance.PlayerIndex].HpStat, NoSingleton<GameManager>.Instance.BoardState.Heroes[1 - NoSingleton<GameManager>.Instance.PlayerIndex].HpStat);
			}

			// Called even when _card is null or the card belongs to the opponent.
			NoSingleton<GameManager>.Instance.CardActivationController.OnCardActivation(this._card);
		}

		public override string GetDescription()
		{
			return "Card played: " + this._card;
		}

		public override string GetSoundKey()
		{
			return null;
		}

		public override string GetCardId()
		{
			// Returns null when no card was parsed.
			return this._card != null ? this._card.StringId : null;
		}
	}
}
