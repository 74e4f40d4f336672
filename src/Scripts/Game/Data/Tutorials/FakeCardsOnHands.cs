/*
 * Tutorial step that swaps cards in the current hand for scripted versions and limits play to
 * them. Without a cards field it lifts the card and hero-unit blocks. Otherwise it blocks all
 * cards and hero units, replaces each hand card whose id matches, unblocks those ids, and performs
 * the hand again.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;

// ReSharper disable once CheckNamespace
namespace Assets.Scripts.Game.Data.Tutorials
{
	public class FakeCardsOnHands : BaseResponse
	{
		private CardsList _cardsList;

		public List<Card> CardsList
		{
			get { return _cardsList.List; }
		}

		public FakeCardsOnHands() {}

		public override IResponse Init(JSONObject json)
		{
			if (json.HasField(TYPE_KEY_CARDS))
			{
				var cardsJson = json[TYPE_KEY_CARDS];
				_cardsList = (CardsList)GlobalManager.Instance.Requests[TYPE_KEY_CARDS].Create(cardsJson);
			}

			json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);

			return this;
		}

		public override IResponse CreateInstance()
		{
			return new FakeCardsOnHands();
		}

		public override void Perfom()
		{
			if (_cardsList == null)
			{
				NoSingleton<GameManager>.Instance.BlockCardsActivity(false);
				NoSingleton<GameManager>.Instance.BlockHeroUnitActivity(false);
				return;
			}
			NoSingleton<GameManager>.Instance.BlockCardsActivity(true);
			NoSingleton<GameManager>.Instance.BlockHeroUnitActivity(true);

			// The Hand request fetched from GlobalManager has its card list edited here and is
			// then performed again.
			var hand = SimpleSingleton<GlobalManager>.Instance.GetRequest<Hand>();
			foreach (var card in CardsList)
			{
				for (int j = 0; j < hand.CardsList.Count; j++)
				{
					// Every hand slot with the same id is replaced, and an id missing from the
					// hand is still unblocked.
					if (hand.CardsList[j].Id == card.Id)
					{
						hand.CardsList[j] = card;
					}
				}
				NoSingleton<GameManager>.Instance.BlockCardsActivityWithId(card.Id, false);
			}
			hand.Perfom();
		}
	}
}
