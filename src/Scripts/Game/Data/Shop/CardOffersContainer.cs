/*
 * Singleton holding the current card offers and the ids of offers the player has seen, persisted
 * in CustomPlayerPrefs as a JSON array. Updates replace the offer list and raise OffersUpdated;
 * AnyNonWatchedOffers combines both lists to flag unseen purchasable offers.
 */
using System.Collections.Generic;

using UniLinq;

using Assets.Dependencies;

using Assets.Scripts.Events;
using Assets.Scripts.Serialization;
using Assets.Scripts.Engine;

namespace Assets.Scripts.Game.Data.Shop
{
	public class CardOffersContainer : SimpleSingleton<CardOffersContainer>
	{
		public const string WATCHED_OFFERS_KEY = "watched_offers_key";
		List<CardOffer> _offers = new List<CardOffer>();
		List<string> _watchedOffers = new List<string>();

		public CardOffersContainer()
		{
			LoadWatchedOffers();
		}

		public List<CardOffer> Offers
		{
			get
			{
				return _offers;
			}
		}


		public void UpdateOffers(List<CardOffer> offers)
		{
			_offers = offers;
			// Raised even when the same list is passed back, as MarkOfferAsNonPurchasable does to
			// refresh listeners.
			GlobalRoot.Instance.EventsManager.Notify(EventTypes.OffersUpdated, new CustomObject(this));
		}

		public void MarkOfferAsNonPurchasable(CardOffer offer)
		{
			offer.MarkAsNonPurchasable();
			UpdateOffers(_offers);
		}

		public void MarkOffersAsWatched(List<CardOffer> offers)
		{
			foreach(var o in offers)
			{
				// Ids are appended without a duplicate check.
				_watchedOffers.Add(o.OfferId);
			}
			SaveWatchedOffers();
		}

		void LoadWatchedOffers()
		{
			var json = new JSONObject(CustomPlayerPrefs.GetString(WATCHED_OFFERS_KEY, string.Empty));
			if(json.IsArray)
			{
				// Only the 20 most recent ids are kept: with 25 saved ids, loading starts at index
				// 5.
				var firstIndex = json.Count <= 20 ? 0 : json.Count - 20;
				for(int i = firstIndex; i < json.Count; i++)
				{
					_watchedOffers.Add(json[i].str);
				}
			}
		}

		public bool AnyNonWatchedOffers()
		{
			return _offers.Any(o => o.Purchasable && !(_watchedOffers.Any(wo => wo == o.OfferId)));
		}

		void SaveWatchedOffers()
		{
			JSONObject jsonObject = new JSONObject();
			foreach(var str in _watchedOffers)
				jsonObject.Add(str);
			CustomPlayerPrefs.SetString(WATCHED_OFFERS_KEY, jsonObject.ToString());
		}
	}
}
