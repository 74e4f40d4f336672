/*
 * Parses a card selection event: Init rebuilds the card list from the objects array and reads the
 * number and type. Perfom hands the event to GameManager.OnCardSelectionEvent, which reads
 * CardsList.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;

namespace Assets.Scripts.Game.Data
{
	public class SelectionEvent : BaseResponse
	{
		public override Interfaces.IResponse Init(JSONObject json)
		{
			// Cleared first so that reusing this instance does not append to older cards. Each
			// entry is built by the prototype registered as "card".
			this.CardsList.Clear();
			for (int i = 0; i < json[BaseResponse.TYPE_KEY_OBJECTS].Count; i++)
			{
				this.CardsList.Add((Card)SimpleSingleton<GlobalManager>.Instance.Requests["card"].Create(json[BaseResponse.TYPE_KEY_OBJECTS][i], false));
			}
			json.GetField(ref this._number, BaseResponse.TYPE_KEY_NUMBER, delegate(string s)
			{
				this._number = 0;
			});
			json.GetField(ref this._type, BaseResponse.TYPE_KEY_TYPE, delegate(string s)
			{
				this._type = null;
			});
			return this;
		}

		public List<Card> CardsList
		{
			get
			{
				return this._cardsList;
			}
		}

		public override Interfaces.IResponse CreateInstance()
		{
			return new SelectionEvent();
		}

		public override void Perfom()
		{
			NoSingleton<GameManager>.Instance.OnCardSelectionEvent(this);
		}

		private int _number;

		private List<Card> _cardsList = new List<Card>();
	}
}
