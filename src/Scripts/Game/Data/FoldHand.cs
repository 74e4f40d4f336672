/*
 * Folds a hand: Init reads an index and, when present, a cards list built by the cards factory,
 * and Perfom passes both to the game manager's card-burning call.
 */
using UnityEngine;

using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
	public class FoldHand : BaseResponse
	{
		private CardsList _cardsList;
		private int _index;
		private CardsList _cards;
		
		public FoldHand()
		{
		}

		public override IResponse Init(JSONObject json)
		{
			// get index
			json.GetField(ref _index, TYPE_KEY_INDEX, s => _index = 0);

			json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);
			
			JSONObject jsonCards = json[TYPE_KEY_CARDS];
			// A missing or JSON-null cards field leaves _cards null, and it is passed to BurnCards
			// as it is.
			if ((jsonCards != null) && !jsonCards.IsNull)
			{
				_cards = (CardsList)GlobalManager.Instance.Requests[TYPE_KEY_CARDS].Create(jsonCards);
			}
			
			
			return this;
		}

		public override IResponse CreateInstance()
		{
			return new FoldHand();
		}

		public override void Perfom()
		{
			GameManager.Instance.BurnCards(_cards, _index);
		}
	}
}
