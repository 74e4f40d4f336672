/*
 * Handles the server's reply to a Windows Store purchase finalization. Init reads the result code,
 * item id, transaction id and an optional nested result, and Perfom acts on them. On success the
 * nested result runs first, then the purchase is recorded in session statistics and analytics when
 * the item is in the cached store content. The shared active transaction is marked Completed or
 * Failed. Every reply, success or not, removes the transaction from WSACompletedTxnController's
 * queue.
 */
using Assets.Scripts.Analytics;
using Assets.Scripts.Engine;
using Assets.Scripts.Log;
using Assets.Scripts.Platforms.iOS;
using Assets.Scripts.Steam;

namespace Assets.Scripts.Game.Data
{
    public class FinalizeWSATransactionResponse : BaseResponse
    {
        /// <summary>
        /// Result code from the server, where 0 means success; it gates the nested result, the
        /// statistics and the Completed state.
        /// </summary>
        private int _rc;
        /// <summary>
        /// Nested response built from the "result" field. It stays null unless the reply succeeded
        /// and carried a non-null result.
        /// </summary>
        private Game.Interfaces.IResponse _result;

		/// <summary>
		/// Store item id, used to look up price, currency and category in the cached store content.
		/// </summary>
		private string _itemId;
		private string _transactionId;
	
        /// <summary>
        /// Each GetField gets a callback that resets its field to 0 or null. A missing "rc"
        /// therefore reads as success.
        /// </summary>
        public override Game.Interfaces.IResponse Init(JSONObject json)
        {
            json.GetField(ref _rc, "rc", s => _rc = 0);
            json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);
			json.GetField(ref _itemId, TYPE_KEY_ITEM_ID, s => _itemId = null);
			json.GetField(ref _transactionId, TYPE_KEY_TRANSACTION_ID, s => _transactionId = null);

            if (_rc == 0)
            {
                // A missing or JSON-null "result" leaves _result null, so Perfom skips the nested
                // call.
                var jresult = json[TYPE_KEY_RESULT];
                if (jresult == null || jresult.IsNull)
                    _result = null;
                else
                    _result = GlobalManager.Instance.CreateResponse(jresult);
            }
            else
                _result = null;
            
            
            return this;
        }

        public override Game.Interfaces.IResponse CreateInstance()
        {
            return new FinalizeWSATransactionResponse();
        }

        public override void Perfom()
        {
            if (_result != null)
            {
                _result.Perfom();
            }
            var storeContent = (StoreContent)GlobalManager.Instance.Requests["out.getstore"];
            var item = storeContent.GetItem(_itemId);
            if (_rc == 0 && item != null)
            {
                SessionStatistics.Instance.IncreaseRealCurrencyCounter(item.RealMoneyPrice, item.Currency);
                ConcreteAnalyticsEvents.SHAppPurchaseClient(item.Currency, item.RealMoneyPrice, item.Name, item.ItemsType, item.ItemCode, item.BaseCostString);
            }
            if (ActiveTransactions.Instance.ActiveTransaction != null)
            {
                if (_rc == 0)
                    ActiveTransactions.Instance.ActiveTransaction.State = Transaction.TransactionState.Completed;
                else
                    ActiveTransactions.Instance.ActiveTransaction.State = Transaction.TransactionState.Failed;
                // Raid key purchases also clear the active transaction, after its state is set
                // above.
                if (item != null && item.ItemsType == "raid_keys")
                    ActiveTransactions.Instance.ActiveTransaction = null;
            }

            ScLogger.I("WSA Store: finalize transaction with id: " + _transactionId);

            // Runs for failed replies too, so a rejected transaction is not sent to the server
            // again.
            WSACompletedTxnController.Instance.FinalizeTransaction(_transactionId);            
        }
    }
}
