/*
 * Parses the server's reply to finalizing an Android store purchase and applies it on the client.
 * Init reads the return code, item id and order id, and builds a nested response from the result
 * field only when the code is 0. Perfom runs that nested response and, for a known product,
 * records the spending and sends an analytics event. It then sets the active transaction's state
 * and finally hands the order id to AndroidCompletedTxnController. Init must run before Perfom,
 * because Perfom reads only the fields that Init filled.
 */
namespace Assets.Scripts.Game.Data
{
    using Assets.Scripts.Analytics;
    using Assets.Scripts.Engine;
    using Assets.Scripts.Game;
    using Assets.Scripts.Log;
    using Assets.Scripts.Platforms.Android;
    using Assets.Scripts.Steam;
    using Assets.Scripts.Game.Interfaces;

    public class FinalizeAndroidTransactionResponse : BaseResponse
    {
        private int _rc;
        private IResponse _result;
        private string _itemId;
        private string _orderId;

        #region Init

        public override IResponse Init(JSONObject json)
        {
            // A missing rc falls back to 0, so a reply without a code is handled like a success
            // below.
            json.GetField(ref _rc, "rc", s =>
                {
                    _rc = 0;
                });

            json.GetField(ref _type, TYPE_KEY_TYPE, s =>
                {
                    _type = null;
                });

            json.GetField(ref _itemId, TYPE_KEY_ITEM_ID, s =>
                {
                    _itemId = null;
                });

            json.GetField(ref _orderId, TYPE_KEY_TRANSACTION_ID, s =>
            {
                _orderId = null;
            });

            // Any non-zero rc discards the result field, so Perfom never runs a nested response
            // for a failed finalize.
            if (_rc == 0)
            {
                JSONObject resultJSON = json[TYPE_KEY_RESULT];
                if (resultJSON != null && !resultJSON.IsNull)
                {
                    _result = SimpleSingleton<GlobalManager>.Instance.CreateResponse(resultJSON);
                }
                else
                {
                    _result = null;
                }
            }
            else
            {
                _result = null;
            }

            return this;
        }

        #endregion
        #region Interface implementation

        public override IResponse CreateInstance()
        {
            return new FinalizeAndroidTransactionResponse();
        }

        public override void Perfom()
        {
            if (_result != null)
            {
                _result.Perfom();
            }

            var storeData = (StoreContent)SimpleSingleton<GlobalManager>.Instance.Requests["out.getstore"];
            ShopTabProduct product = storeData.GetItem(_itemId);
            if(_rc == 0 && product != null)
            {
                SimpleSingleton<SessionStatistics>.Instance.IncreaseRealCurrencyCounter(product.RealMoneyPrice, product.Currency);
                ConcreteAnalyticsEvents.SHAppPurchaseClient(product.Currency, product.RealMoneyPrice, product.Name, product.ItemsType, product.ItemCode, product.BaseCostString);
            }

            // Example: rc 0 marks the transaction Completed and rc 3 marks it Failed. For a
            // raid_keys product the transaction is also cleared, so no later step sees it as open.
            if (SimpleSingleton<ActiveTransactions>.Instance.ActiveTransaction != null)
            {
                SimpleSingleton<ActiveTransactions>.Instance.ActiveTransaction.State = _rc == 0 ? Transaction.TransactionState.Completed : Transaction.TransactionState.Failed;
                if (product != null && product.ItemsType == "raid_keys")
                {
                    SimpleSingleton<ActiveTransactions>.Instance.ActiveTransaction = null;
                }
            }

            ScLogger.I("Android Store: finalize transaction.");
            // Runs on both success and failure, so the completed-transaction controller receives
            // every order id this reply carries.
            UnitySingleton<AndroidCompletedTxnController>.Instance.FinalizeTransaction(_orderId);
        }

        #endregion
    }
}
