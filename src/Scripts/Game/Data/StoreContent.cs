/*
 * Parses the store's response into a list of shop products named by their JSON keys and offers
 * lookups over that list. Init builds the list, and Perfom then refreshes an open store popup and
 * asks the DLC controller to check purchases.
 */
using System.Collections.Generic;

using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Data.Shop;
using Assets.Scripts.Platforms.DLC;
using Assets.Scripts.Popups;

namespace Assets.Scripts.Game.Data
{
	public class StoreContent : BaseResponse
	{
		int _rc;
		List<ShopTabProduct> _products = new List<ShopTabProduct>();

		public bool Ready { get; set; }

		public StoreContent(int rc)
		{
			_rc = rc;
		}

		public StoreContent()
		{
		}

		public override IResponse Init(JSONObject json)
		{
			// Ready is set before parsing, so it is true even when "accessible" is absent.
			// Products are appended to the existing list, so a second Init adds to it.
			Ready = true;
			JSONObject accessible = null;
			json.GetField(ref _rc, "rc", s => _rc = 0);
			json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);
			accessible = json[TYPE_KEY_ACCESSIBLE];
			if ((object)accessible != null)
			{
				foreach (string key in accessible.keys)
				{
					var jo = accessible[key];
					// A plain product is parsed first to read its items type; downloadable content
					// is then parsed again from the same JSON as a StartPackProduct.
					ShopTabProduct product = new ShopTabProduct(key);
					product.Init(jo);
					if (product.ItemsType == StoreConsts.DOWNLOADABLE_CONTENT_TYPE)
					{
						product = new StartPackProduct(key);
						product.Init(jo);
					}
					_products.Add(product);
				}
			}
			return this;
		}

		public override IResponse CreateInstance()
		{
			return new StoreContent();
		}

		public override void Perfom()
		{
			if (NoSingleton<BaseStorePopup>.HasInstance())
			{
				NoSingleton<BaseStorePopup>.Instance.InvalidateItems();
			}
			DLCController.Instance.CheckBought();
		}


		public List<ShopTabProduct> GetProductsWithType(string itemsType)
		{
			var pl = new List<ShopTabProduct>();
			foreach (var item in _products)
			{
				if (item.ItemsType == itemsType)
				{
					pl.Add(item);
				}
			}
			return (pl);
		}

		public ShopTabProduct GetItem(string id)
		{
			// Returns the first product whose Name equals id, or null when none does.
			return _products.Find(item => id == item.Name);
		}

		public ShopTabProduct GetItemWithCondition(System.Func<ShopTabProduct, bool> condition)
		{
			foreach (var item in _products)
			{
				if (condition(item))
				{
					return item;
				}
			}
			return null;
		}

		public void StartPackItemBought(string id)
		{
			foreach (var item in _products)
			{
				if (item.ItemsType == StoreConsts.DOWNLOADABLE_CONTENT_TYPE)
				{
					// Every downloadable product with this DLC id is marked owned, not just the
					// first one.
					StartPackProduct pp = item as StartPackProduct;
					if (pp != null && pp.DLCId == id)
					{
						pp.Owned = true;
					}
				}
			}
		}
	}
}
