/*
 * Wraps a discard message: Init builds the card through the factory registered as "card" and reads
 * the type, and Perfom passes the whole action to the game manager's discard handler.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
	public class DiscardAction : GameAction
	{
		private Card _card;
		
		public Card Card
		{
			get { return _card; }
		}
	

		public override IResponse Init(JSONObject json)
		{
			_card = (Card)GlobalManager.Instance.Requests["card"].Create(json["card"]);
	
			json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);
	
			return this;
		}

		public override IResponse CreateInstance()
		{
			return new DiscardAction();
		}

		/// <summary>
		/// Perfoming root game action for card.
		/// </summary>
		public override void Perfom()
		{
			GameManager.Instance.OnDiscard(this);
		}

		public override string GetDescription()
		{
			return "card " + _card + " discarded";
		
		}

		/// <summary>
		/// The duration is one unit scaled by the game's time scaler, so a scaler of 0.5 gives 0.5.
		/// </summary>
		public override float GetTime()
		{
			return 1f * GameManager.Instance.TimeScaler;
		}

	}
}
