/*
 * Parses a server reply that finalizes a purchase and then applies it. Init reads the return code,
 * order id and item id, and builds a nested result through GlobalManager.CreateResponse only when
 * the code is 0. Perfom first runs that nested result. On success it then looks the item up in the
 * cached store content to record revenue statistics and an analytics purchase event. It then moves
 * the shared active transaction to Completed or Failed and finally passes the order id to
 * SteamCompletedTxnController. Init must run before Perfom.
 */
using UnityEngine;
using Assets.Dependencies;
using Assets.Scripts.Analytics;
using Assets.Scripts.Engine;
using Assets.Scripts.Events;
using Assets.Scripts.Serialization;
using Assets.Scripts.Steam;
using Assets.Scripts.UI.Windows.Popups;
using Assets.Scripts.Utils;
using JetBrains.Annotations;

using Assets.Scripts.Game;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data {
    public class FinalizeTransactionResponse : BaseResponse {
        int _rc = 0;
        string _orderId;
        IResponse _result;
        string _itemId;
        public override IResponse Init(JSONObject json) {
            // The fallbacks reset each field to 0 or null, and _rc also starts at 0, so a reply
            // without a readable "rc" is handled as success.
            json.GetField(ref _rc, "rc", s => _rc = 0);
            json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);
            json.GetField(ref _orderId, "orderid", s => _orderId = null);
            json.GetField(ref _itemId, TYPE_KEY_ITEM_ID, s => _itemId = null);
            // A nonzero code drops any result payload, so on failure Perfom has no nested response
            // to run.
            if (_rc == 0) {
                JSONObject res = json[TYPE_KEY_RESULT];
                if(res == null || res.IsNull) {
                    _result = null;
                }
                else {
                    _result = GlobalManager.Instance.CreateResponse(res);
                }
            }
            else {
                _result = null;
            }
            return this;
        }
        public override IResponse CreateInstance() {
            return new FinalizeTransactionResponse();
        }
        public override void Perfom() {
            if(_result != null) {
                _result.Perfom();
            }

	        if (_rc == 0)
	        {
				var storeContent = (StoreContent)GlobalManager.Instance.Requests["out.getstore"];

				ShopTabProduct productItem = storeContent.GetItem(_itemId);
				if (productItem != null)
				{
					SessionStatistics.Instance.IncreaseRealCurrencyCounter(productItem.RealMoneyPrice, productItem.Currency);
					ConcreteAnalyticsEvents.SHAppPurchaseClient(productItem.Currency, productItem.RealMoneyPrice, productItem.Name, productItem.ItemsType, productItem.ItemCode, productItem.BaseCostString);
				}
			}

			if (ActiveTransactions.Instance.ActiveTransaction != null)
			{
				if (_rc == 0)
				{
					ActiveTransactions.Instance.ActiveTransaction.State = Assets.Scripts.Steam.Transaction.TransactionState.Completed;
				}
				else
				{
					ActiveTransactions.Instance.ActiveTransaction.State = Assets.Scripts.Steam.Transaction.TransactionState.Failed;
				}

				var storeContent = (StoreContent)GlobalManager.Instance.Requests["out.getstore"];

				ShopTabProduct productItem = storeContent.GetItem(_itemId);
				// Only raid_keys purchases clear the active transaction here; for any other item
				// it stays set, keeping the state just assigned.
				if (productItem != null && productItem.ItemsType == "raid_keys")
				{
					ActiveTransactions.Instance.ActiveTransaction = null;
				}
			}

			SteamCompletedTxnController.Instance.FinalizeTransaction(_orderId);
		}
    }
}
