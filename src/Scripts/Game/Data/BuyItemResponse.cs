/*
 * Handles the server's reply to an item purchase. Init reads the result code, the item id and the
 * money data, and builds the nested result response through GlobalManager only when the code is 0.
 * Perfom applies the money update, runs the nested result, flags the store popup, reports the
 * purchase to analytics and settles the active transaction, in that order.
 */
using Assets.Scripts.Analytics;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Steam;
using Assets.Scripts.Engine;
using Assets.Scripts.Popups;

namespace Assets.Scripts.Game.Data
{
    public class BuyItemResponse : BaseResponse
    {
        /// <summary>
        /// Result code for which Perfom leaves the active transaction's state unchanged instead of
        /// marking it failed.
        /// </summary>
        private const int RC_STEAM_RESPONSE_NEEDED = 2;

        private int _rc;
        private JSONObject _oddMoney;
        private IResponse _result;
        private string _itemId;

        /// <summary>
        /// Lets callers build a response with a known result code without parsing JSON.
        /// </summary>
        public BuyItemResponse(int rc)
        {
            _rc = rc;
        }

        public BuyItemResponse() {}

        public override IResponse Init(JSONObject json)
        {
            json.GetField(ref _rc, "rc", s => { _rc = 0; });
            json.GetField(ref _type, TYPE_KEY_TYPE, s => { _type = null; });
            json.GetField(ref _itemId, TYPE_KEY_ITEM_ID, s => { _itemId = null; });
            _oddMoney = json[TYPE_KEY_ODD_MONEY];
            // Any non-zero code discards the result payload, so Perfom never runs a nested
            // response for a failed purchase.
            if (_rc == 0)
            {
                JSONObject jResult = json[TYPE_KEY_RESULT];
                if ((jResult == null) || jResult.IsNull)
                {
                    _result = null;
                }
                else
                {
                    _result = SimpleSingleton<GlobalManager>.Instance.CreateResponse(jResult);
                }
            }
            else
            {
                _result = null;
            }
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new BuyItemResponse();
        }

        public override void Perfom()
        {
            UserState userState = (UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"];
            // Credits are read before UpdateMoney so that analytics gets the balance from before
            // the purchase.
            var prevMH = userState.GetMoneyBudget("credits");
            userState.UpdateMoney(_oddMoney);

            if(_result != null)
            {
                _result.Perfom();
            }

            if (_rc == 0 && _result != null && NoSingleton<BaseStorePopup>.HasInstance())
            {
                NoSingleton<BaseStorePopup>.Instance.AnyPurchases = true;
            }

            if(_rc == 0)
            {
                StoreContent storeContent = (StoreContent)SimpleSingleton<GlobalManager>.Instance.Requests["out.getstore"];
                // The price and names that are reported come from the store catalog entry for the
                // item id; if the id is not in the store, nothing is recorded.
                ShopTabProduct product = storeContent.GetItem(_itemId);
                if(product != null)
                {
                    SimpleSingleton<SessionStatistics>.Instance.IncreaseSoftCurrencyCount(product.Price);
                    ConcreteAnalyticsEvents.SHAppSoftPurchaseClient(product.Currency, product.Price, prevMH, product.Name, product.ItemsType, product.ItemCode);
                }
            }

            // Code 0 completes the transaction, code 2 leaves its state as it is, and any other
            // code marks it failed.
            if (SimpleSingleton<ActiveTransactions>.Instance.ActiveTransaction != null)
            {
                if (_rc == 0)
                {
                    SimpleSingleton<ActiveTransactions>.Instance.ActiveTransaction.State = Transaction.TransactionState.Completed;
                }
                else if (_rc != RC_STEAM_RESPONSE_NEEDED)
                {
                    SimpleSingleton<ActiveTransactions>.Instance.ActiveTransaction.State = Transaction.TransactionState.Failed;
                }
            }
        }
    }
}
