/*
 * Models one special card offer parsed from server JSON, linking it to a store product found by
 * item id and tracking its countdown. The constructor reads every field with fallbacks, looks up
 * the ShopTabProduct through StoreContent and stamps the creation time. TimeLeft later subtracts
 * the elapsed real time from the expiry and wraps the result in the nested TimeConverter for
 * display. An offer counts as valid only when that product exists and charges in credits.
 */
using System;

using Assets.Scripts.Localization;

using Assets.Scripts.Engine;

namespace Assets.Scripts.Game.Data.Shop
{
	public class CardOffer
	{
		#region const
		const string TYPE_KEY_PURCHASABLE = "purchasable";
		const string TYPE_KEY_EXPIRES_IN = "expires_in";
		const string TYPE_KEY_SHORT_DESCRIPTION = "short_description";
		const string TYPE_KEY_LONG_DESCRIPTION = "long_description";
		const string TYPE_KEY_LONG_DESCRIPTION_KEY = "long_desc_key";
		const string TYPE_KEY_ITEM_ID = "item_id";
		const string TYPE_KEY_OFFER_ID = "offer_id";
		const string TYPE_KEY_QUALITY = "quality";
		const string TYPE_KEY_UNIQUE_STRING_ID = "uniquestringid";
		const string TYPE_KEY_ITEM_DATA = "item_data";
		#endregion

		/// <summary>
		/// Breaks a non-negative second count into whole minutes, hours or days and formats it for
		/// countdown labels.
		/// </summary>
		public class TimeConverter
		{
			public enum TimeType
			{
				Seconds,
				Minutes,
				Hours,
				Days
			}

			const int SECONDS_IN_MINUTE = 60;
			const int MINUTES_IN_HOUR = 60;
			const int HOURS_IN_DAY = 24;

			readonly int _timeInSeconds;

			public TimeConverter(int timeInSeconds)
			{
				_timeInSeconds = timeInSeconds;
				// Negative input, such as an offer already past expiry, is clamped to 0 so every
				// count and string shows zero.
				if(_timeInSeconds < 0)
					_timeInSeconds = 0;
			}

			public int SecondsCount
			{
				get
				{
					return _timeInSeconds;
				}
			}

			public int MinutesCount
			{
				get
				{
					return _timeInSeconds / SECONDS_IN_MINUTE;
				}
			}

			public int HoursCount
			{
				get
				{
					return _timeInSeconds / (SECONDS_IN_MINUTE * MINUTES_IN_HOUR);
				}
			}

			public int DaysCount
			{
				get
				{
					return _timeInSeconds / (SECONDS_IN_MINUTE * MINUTES_IN_HOUR * HOURS_IN_DAY);
				}
			}

			public TimeType ClosestTimeType
			{
				get
				{
					// Picks the largest unit with a nonzero whole count: 7200 seconds gives Hours,
					// 59 gives Seconds.
					if(DaysCount > 0)
						return TimeType.Days;
					else if(HoursCount > 0)
						return TimeType.Hours;
					else if(MinutesCount > 0)
						return TimeType.Minutes;
					else
						return TimeType.Seconds;
				}
			}

			public string FormattedTimeString
			{
				get
				{
					// Minutes wrap at 60 and hours are dropped: 3725 seconds gives 62 % 60 = 2
					// minutes and 5 seconds, so "02:05".
					return string.Format("{0:00}:{1:00}", SecondsCount / SECONDS_IN_MINUTE % MINUTES_IN_HOUR, SecondsCount % SECONDS_IN_MINUTE);
				}
			}

			public string FormattedTimeStringWithHours
			{
				get
				{
					var ts = TimeSpan.FromSeconds(_timeInSeconds);
					// Shows the two largest units: 90061 seconds is 1 day 1 hour, giving days then
					// hours with localized suffixes; below one hour it falls back to mm:ss.
					if(ts.TotalDays >= 1)
					{
						return string.Format("{0}" + LocalizationHelper.GetString("days_short") + " {1}" + LocalizationHelper.GetString("hours_short"), ts.Days, ts.Hours);
					}
					else if(ts.TotalHours >= 1)
					{
						return string.Format("{0}" + LocalizationHelper.GetString("hours_short") + " {1}" + LocalizationHelper.GetString("minutes_short"), ts.Hours, ts.Minutes);
					}
					else
					{
						return string.Format("{0:00}:{1:00}", ts.Minutes, ts.Seconds);
					}
				}
			}

			public int ClosestTimeTypeCount
			{
				get
				{
					// Pairs with ClosestTimeType, so 7200 seconds yields 2 (hours).
					switch(ClosestTimeType)
					{
					case TimeType.Days:
						return DaysCount;
					case TimeType.Hours:
						return HoursCount;
					case TimeType.Minutes:
						return MinutesCount;
					case TimeType.Seconds:
						return SecondsCount;
					default:
						return 0;
					}
				}
			}
		}

		bool _purchasable;
		int _expiresIn;
		float _timeFromCreating;
		ParametrizedString _shortDescription;
		ParametrizedString _longDescription;
		string _longDescriptionKey;
		string _uniqueStringId;
		string _quality;
		string _itemId;
		string _offerId;
		bool _isValid;

		ShopTabProduct _relatedPurchase;

		public CardOffer(JSONObject content)
		{
			// Each GetField callback sets a default when its key is absent, so missing keys become
			// false, 0 or an empty string.
			content.GetField(ref _purchasable, TYPE_KEY_PURCHASABLE, s => _purchasable = false);
			content.GetField(ref _expiresIn, TYPE_KEY_EXPIRES_IN, s => _expiresIn = 0);
			_shortDescription = new ParametrizedString(content[TYPE_KEY_SHORT_DESCRIPTION], content["params"], false);
			_longDescription = new ParametrizedString(content[TYPE_KEY_LONG_DESCRIPTION], content["params"], false);
			content.GetField(ref _longDescriptionKey, TYPE_KEY_LONG_DESCRIPTION_KEY, s => _longDescriptionKey = string.Empty);
			content.GetField(ref _offerId, TYPE_KEY_OFFER_ID, s => _offerId = string.Empty);
			content.GetField(ref _itemId, TYPE_KEY_ITEM_ID, s => _itemId = string.Empty);
			// Looked up after _itemId is read; the result can be null when the store has no item
			// with that id.
			_relatedPurchase = GlobalManager.Instance.GetRequest<StoreContent>().GetItem(_itemId);
			content.GetField(ref _quality, TYPE_KEY_QUALITY, s => _quality = string.Empty);

			// Without an "item_data" object the unique id stays null, so CardUid returns null and
			// Card looks up a null id.
			if(content.HasField(TYPE_KEY_ITEM_DATA))
				content[TYPE_KEY_ITEM_DATA].GetField(ref _uniqueStringId, TYPE_KEY_UNIQUE_STRING_ID, s => _uniqueStringId = string.Empty);

			// Real time since startup, so the countdown keeps running while the game's time scale
			// is paused.
			_timeFromCreating = UnityEngine.Time.realtimeSinceStartup;

			// The && keeps IsInGameCurrencyOffer from being read when no product was found.
			_isValid = _relatedPurchase != null && IsInGameCurrencyOffer;
		}

		public bool IsInGameCurrencyOffer
		{
			get
			{
				return _relatedPurchase.ChargeType == "credits";
			}
		}

		public string CardUid
		{
			get
			{
				return _uniqueStringId;
			}
		}

		public string ItemId
		{
			get
			{
				return _itemId;
			}
		}

		public string OfferId
		{
			get
			{
				return _offerId;
			}
		}

		public ICard Card
		{
			get
			{
				// Searched again on every access using CardUid.
				return CardUtils.FindCardById(CardUid);
			}
		}

		public int Price
		{
			get
			{
				return _relatedPurchase.Price;
			}
		}

		public bool IsValid
		{
			get
			{
				return _isValid;
			}
		}

		public bool Purchasable
		{
			get
			{
				return _purchasable;
			}
		}

		public TimeConverter TimeLeft
		{
			get
			{
				// Recomputed on each read: with expires_in 600 and 125.4 seconds elapsed, 125 is
				// subtracted, leaving 475 seconds.
				return new TimeConverter(_expiresIn - (int)UnityEngine.Mathf.Round(UnityEngine.Time.realtimeSinceStartup - _timeFromCreating));
			}
		}

		public ShopTabProduct RelatedShopTabProduct
		{
			get
			{
				return _relatedPurchase;
			}
		}

		public string LongDescription
		{
			get
			{
				return _longDescription.BuiltString;
			}
		}

		public string LongDescriptionKey
		{
			get
			{
				return _longDescriptionKey;
			}
		}

		public string ShortDescription
		{
			get
			{
				return _shortDescription.BuiltString;
			}
		}

		public void MarkAsNonPurchasable()
		{
			_purchasable = false;
		}

		public override string ToString()
		{
			return string.Format(
				"Purchasable: {0}\n" +
				"Expires In: {1}\n" +
				"Short description: {2}\n" +
				"Quality: {3}\n" +
				"Long description: {4}\n" +
				"Uid: {5}\n" +
				"Related purchase: {6}",
				_purchasable,
				_expiresIn,
				_shortDescription,
				_quality,
				_longDescription,
				_uniqueStringId,
				_relatedPurchase == null? string.Empty :
					_relatedPurchase.Name + '-' + _relatedPurchase.Price);
		}
	}
}
