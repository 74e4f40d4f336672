/*
 * Parses the server's final verdict on an App Store purchase and applies it. Init reads the return
 * code, item id and transaction id, and builds the nested result through the global response
 * factory only when rc is 0. Perfom runs that nested result first. It then looks the item up in
 * the store content stored under "out.getstore" to count and report the real-money purchase, and
 * finally sets the state of the shared active transaction. Perfom depends on Init having run and
 * on the store content being present in the request table.
 */
using Assets.Scripts.Analytics;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Log;
using Assets.Scripts.Steam;

namespace Assets.Scripts.Game.Data
{
    /// <summary>
    /// Server verdict on an App Store purchase. On success the nested result (for example a
    /// userstate with the new balance) is applied and the purchase is counted; the active
    /// transaction is marked completed or failed.
    /// </summary>
    public class FinalizeIOSTransactionResponse : BaseResponse
    {
        private int _rc;
        private IResponse _result;
        private string _itemId;
        private string _transactionId;

        public override IResponse Init(JSONObject json)
        {
            // A missing rc falls back to 0, which Init and Perfom both treat as success.
            json.GetField(ref _rc, "rc", s => _rc = 0);
            json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);
            json.GetField(ref _itemId, TYPE_KEY_ITEM_ID, s => _itemId = null);
            json.GetField(ref _transactionId, TYPE_KEY_TRANSACTION_ID, s => _transactionId = null);

            // Reset first, so with a non-zero rc or no result field Perfom has no nested response
            // to run.
            _result = null;
            if (_rc == 0)
            {
                var jresult = json[TYPE_KEY_RESULT];
                if (jresult != null && !jresult.IsNull)
                {
                    _result = GlobalManager.Instance.CreateResponse(jresult);
                }
            }
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new FinalizeIOSTransactionResponse();
        }

        public override void Perfom()
        {
            if (_result != null)
            {
                _result.Perfom();
            }

            var storeContent = (StoreContent)GlobalManager.Instance.Requests["out.getstore"];
            var item = storeContent.GetItem(_itemId);
            // Purchase statistics and analytics need both success and a known item; an unknown id
            // skips them but still updates the transaction below.
            if (_rc == 0 && item != null)
            {
                SessionStatistics.Instance.IncreaseRealCurrencyCounter(item.RealMoneyPrice, item.Currency);
                ConcreteAnalyticsEvents.SHAppPurchaseClient(item.Currency, item.RealMoneyPrice, item.Name, item.ItemsType, item.ItemCode, item.BaseCostString);
            }

            if (ActiveTransactions.Instance.ActiveTransaction != null)
            {
                ActiveTransactions.Instance.ActiveTransaction.State = _rc == 0 ? Transaction.TransactionState.Completed : Transaction.TransactionState.Failed;
                // Raid key purchases also drop the active transaction after marking it; for other
                // items the marked transaction stays in place.
                if (item != null && item.ItemsType == "raid_keys")
                {
                    ActiveTransactions.Instance.ActiveTransaction = null;
                }
            }

            ScLogger.I("App Store: finalize transaction with id: " + _transactionId);
        }
    }
}
