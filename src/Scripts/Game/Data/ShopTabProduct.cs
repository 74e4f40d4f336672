/*
 * Store product parsed from JSON, with display helpers for its price, which is held as an integer
 * in hundredths for real-money items and as a plain credit count when the charge type is
 * "credits".
 */
namespace Assets.Scripts.Game.Data
{
	public class ShopTabProduct
	{
		string _name;
		string _chargeType;
		string _category;
		string _currency;
		int _price;
		int _quantity;
		string _priceWithCurrency;
		int _baseCost;

		public ShopTabProduct(string name)
		{
			Name = name;
		}

		public string Name
		{
			set
			{
				_name = value;
			}
			get
			{
				return _name;
			}
		}

		public string ChargeType
		{
			set
			{
				_chargeType = value;
			}
			get
			{
				return _chargeType;
			}
		}

		public int Price
		{
			set
			{
				_price = value;
			}
			get
			{
				return _price;
			}
		}

		public decimal RealMoneyPrice
		{
			get
			{
				// A price of 499 gives 4.99.
				return Price / 100m;
			}
		}

		public string RealMoneyPriceString
		{
			get
			{
				return RealMoneyPrice.ToString("0.00");
			}
		}

		public string PriceString
		{
			get
			{
				// Non-credit items show PriceWithCurrency when set, else the currency and
				// two-decimal price, so 499 with currency USD gives "USD 4.99"; credit items give
				// "Cr 499".
				if(ChargeType != "credits")
				{
					if(string.IsNullOrEmpty(PriceWithCurrency)) return Currency + ' ' + RealMoneyPriceString;						
					else return PriceWithCurrency;
				}
				else
					return "Cr " + Price;
			}
		}

		public int Quantity
		{
			set
			{
				_quantity = value;
			}
			get
			{
				return _quantity;
			}
		}

		public string VisibleName
		{
			get
			{
				return Quantity.ToString() + " packs (" + Price + ")";
			}
		}

		public string Currency
		{
			set
			{
				_currency = value;
			}
			get
			{
				return _currency;
			}
		}

		public string PriceWithCurrency
		{
			set
			{
				_priceWithCurrency = value;
			}
			get
			{
				return _priceWithCurrency;
			}
		}

		public string ItemsType
		{
			get
			{
				return _category;
			}
		}

		public virtual string ItemCode
		{
			get
			{
				// Joins category and quantity with an underscore: items_type "x" and quantity 10
				// give "x_10".
				return ItemsType + '_' + Quantity;
			}
		}

		public string BaseCostString
		{
			get
			{
				return (_baseCost / 100m).ToString("0.00");
			}
		}

		public virtual void Init(JSONObject json)
		{
			json.GetField(ref _chargeType, "charge_type", s => _chargeType = null);
			json.GetField(ref _category, "items_type", s => _category = null);
			json.GetField(ref _price, "price", s => _price = 0);
			json.GetField(ref _baseCost, "base_cost", s => _baseCost = 0);
			json.GetField(ref _quantity, "quantity", s => _quantity = 0);
			json.GetField(ref _currency, "currency", s => _currency = null);
			// Init resets PriceWithCurrency, so PriceString uses the computed form until a caller
			// sets it again.
			_priceWithCurrency = string.Empty;
			// A missing or zero base_cost falls back to the price, so BaseCostString then matches
			// the current price.
			if(_baseCost == 0)
				_baseCost = _price;
		}
	}
}
