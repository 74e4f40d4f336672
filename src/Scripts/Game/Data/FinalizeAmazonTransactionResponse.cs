/*
 * Handles the server's reply to finalizing an Amazon purchase. Init reads the result code, item
 * id, transaction id and receipt. Perfom then runs any nested response, records analytics on
 * success, sets the state of the active purchase transaction, and hands the receipt to
 * AmazonCompletedTxnController so it leaves the saved queue. A result code of 0 means success; any
 * other code leaves the nested result unset and marks the transaction Failed. The receipt is
 * handed back in either case, so a rejected purchase also stops being retried.
 */
using System;
using Assets.Scripts.Analytics;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Log;
using Assets.Scripts.Platforms.Amazon;
using Assets.Scripts.Steam;

namespace Assets.Scripts.Game.Data
{
    public class FinalizeAmazonTransactionResponse : BaseResponse
    {
        /// <summary>
        /// Server result code, where 0 is success. The Init fallback also sets 0 when the field is
        /// missing.
        /// </summary>
        private int _rc;
        /// <summary>
        /// Response built from the nested result object. It stays null unless the code is 0 and the
        /// object is present.
        /// </summary>
        private IResponse _result;
        private string _itemId;
        private string _transactionId;
        private string _receipt;

        #region Overrides of BaseResponse
        public override IResponse Init(JSONObject json)
        {
            // Each fallback lambda resets its field to a default, so a field the server leaves out
            // reads as 0 or null.
            json.GetField(ref _rc, TYPE_KEY_RESULT_CODE, s => _rc = 0);
            json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);
            json.GetField(ref _itemId, TYPE_KEY_ITEM_ID, s => _itemId = null);
            json.GetField(ref _transactionId, TYPE_KEY_TRANSACTION_ID, s => _transactionId = null);
            json.GetField(ref _receipt, TYPE_KEY_RECEIPT, s => _receipt = null);

            if (_rc == 0)
            {
                var o = json[TYPE_KEY_RESULT];
                if (o == null || o.IsNull)
                    _result = null;
                else
                    _result = SimpleSingleton<GlobalManager>.Instance.CreateResponse(o);
            }
            else
            {
                _result = null;
            }

            return this;
        }

        public override IResponse CreateInstance()
        {
            return new FinalizeAmazonTransactionResponse();
        }

        public override void Perfom()
        {
            if (_result != null)
                _result.Perfom();

            // Looks up the product in the cached store response, which is stored under the request
            // name "out.getstore". If the item is not listed there, analytics are skipped but the
            // transaction state is still set.
            var storeResponse = (StoreContent) SimpleSingleton<GlobalManager>.Instance.Requests["out.getstore"];
            var shopTabProduct = storeResponse.GetItem(_itemId);

            if (_rc == 0 && shopTabProduct != null)
            {
                SimpleSingleton<SessionStatistics>.Instance.IncreaseRealCurrencyCounter(shopTabProduct.RealMoneyPrice, shopTabProduct.Currency);
                ConcreteAnalyticsEvents.SHAppPurchaseClient(shopTabProduct.Currency,
                                                            shopTabProduct.RealMoneyPrice,
                                                            shopTabProduct.Name,
                                                            shopTabProduct.ItemsType,
                                                            shopTabProduct.ItemCode,
                                                            shopTabProduct.BaseCostString);
            }

            if (ActiveTransactions.Instance.ActiveTransaction != null)
            {
                // Completed or Failed depends only on the result code. For "raid_keys" products
                // the active transaction is then cleared as well.
                ActiveTransactions.Instance.ActiveTransaction.State = _rc == 0
                                                                          ? Transaction.TransactionState.Completed
                                                                          : Transaction.TransactionState.Failed;
                if (shopTabProduct != null && shopTabProduct.ItemsType == "raid_keys")
                {
                    ActiveTransactions.Instance.ActiveTransaction = null;
                }
            }
            ScLogger.D(String.Format("Amazon Store: finalize transaction. RC: {0}. Item Id: {1}. Transaction Id: {2}.", _rc, _itemId, _transactionId));
            // Runs for every result code and removes the receipt from both the in-progress and
            // completed sets, then saves.
            AmazonCompletedTxnController.Instance.FinalizeTransaction(_receipt);
        }
        #endregion
    }
}
