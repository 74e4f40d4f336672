/*
 * Holds a hand message: the cards list built by the cards factory, a show-cards flag and an index,
 * exposed as properties. Perfom only calls ShowHand with fixed arguments and passes none of this
 * data.
 */
using UnityEngine;

using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
	public class Hand : BaseResponse
	{
		private CardsList _cardsList;
		private int _index;
		private bool _showCards;
		
		public Hand()
		{
		}
		public bool ShowCards
		{
			get{ return _showCards; }
		}
		public System.Collections.Generic.List<Card> CardsList
		{
			// Valid only after Init, since _cardsList is assigned there.
			get { return _cardsList.List; }
		}
		public int Index
		{
			get { return _index; }
		}
		public override IResponse Init(JSONObject json)
		{
			JSONObject jsonCards = json[TYPE_KEY_CARDS];
			
			_cardsList = (CardsList)GlobalManager.Instance.Requests[TYPE_KEY_CARDS].Create(jsonCards);
			json.GetField( ref _showCards, TYPE_KEY_SHOW_CARDS, s => _showCards = false );
			json.GetField(ref _index, TYPE_KEY_INDEX, s => {_index = 0;});
			
			json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);

			return this;
		}

		public override IResponse CreateInstance()
		{
			return new Hand();
		}

		public override void Perfom()
		{
			GameManager.Instance.ShowHand(false, true);
		}
		

		public override float GetTime()
		{
			// Returns zero, unlike actions that scale their time by the game's time scaler.
			return 0;
		}
		
	}
}
