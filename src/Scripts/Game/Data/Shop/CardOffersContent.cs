/*
 * Parses the offers response into CardOffer objects, keeping only valid ones, and Perfom hands
 * that list to CardOffersContainer.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Game.Data.Shop
{
	public class CardOffersContent : BaseResponse
	{
		const string OFFERS = "offers";

		List<CardOffer> _offers = new List<CardOffer>();

		public CardOffersContent()
		{
		}

		public override Interfaces.IResponse CreateInstance ()
		{
			return new CardOffersContent();
		}

		public override Interfaces.IResponse Init (JSONObject json)
		{
			// Cleared first so a reused instance does not mix in earlier offers; a missing or
			// non-array "offers" yields an empty list.
			_offers.Clear();
			if(json.HasField(OFFERS))
			{
				var offers = json[OFFERS];
				if(offers.IsArray)
				{
					for(int i = 0; i < offers.Count; i++)
					{
						var o = new CardOffer(offers[i]);
						if(o.IsValid)
							_offers.Add(o);
					}
				}
			}
			return this;
		}

		public override void Perfom ()
		{
			Assets.Scripts.Engine.SimpleSingleton<CardOffersContainer>.Instance.UpdateOffers(_offers);
		}
	}
}
