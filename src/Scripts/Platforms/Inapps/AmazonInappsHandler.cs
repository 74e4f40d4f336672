/*
 * Handles in-app purchases on the Amazon Appstore through AmazonIapV2Impl. Init registers
 * listeners for user data, product data, purchases and purchase updates, then asks for the user id
 * and for pending purchase updates. OnSuccess handles a successful purchase, and also any receipt
 * found in the updates that is not yet in the locally saved receipt list. It notifies
 * AmazonCompletedTxnController, reports fulfilment to Amazon and saves the receipt. Failures mark
 * the active transaction as failed, with extra handling for raid key products. Price lookups keep
 * one pending callback, which ProductInfoGot calls once and then clears.
 */
namespace Assets.Scripts.Platforms.Inapps
{
    using Assets.Scripts.Engine;
    using Assets.Scripts.Game;
    using Assets.Scripts.Game.Data;
    using Assets.Scripts.Game.Friends;
    using Assets.Scripts.Game.Interfaces;
    using Assets.Scripts.Log;
    using Assets.Scripts.Platforms.Amazon;
    using Assets.Scripts.Platforms.Inapps.Android;
    using Assets.Scripts.Serialization;
    using Assets.Scripts.Steam;
    using com.amazon.device.iap.cpt;
    using System;
    using System.Collections.Generic;

    public class AmazonInappsHandler : IInappsHandler
    {
        /// <summary>
        /// Receipts are stored under this key as a JSON array of objects with sku and receipt
        /// fields.
        /// </summary>
        private const string ReceiptsStorageKey = "receipts";
        private const string SkuKey = "sku";
        private const string ReceiptKey = "receipt";
        private const string SuccessfulPurchaseStatus = "SUCCESSFUL";
        private const string AlreadyPurchasedPurchaseStatus = "ALREADY_PURCHASED";

        /// <summary>
        /// Ids of the pending price request, kept only for the failure log.
        /// </summary>
        private string[] _currentRequestedIds;
        /// <summary>
        /// Sku of the purchase in flight. OnFailure uses it when Amazon returns no receipt to read
        /// a sku from.
        /// </summary>
        private string _currentBuyingId;
        private Action<List<InappShortInfo>> _getProductsInfoAction;
        /// <summary>
        /// Receipts already finalized. Purchase updates skip any receipt found here; the list is
        /// loaded in the constructor and saved after each success.
        /// </summary>
        private readonly List<IdReceiptItem> _receiptItems = new List<IdReceiptItem>();

        public AmazonInappsHandler()
        {
            UserId = string.Empty;
            // Loading in the constructor means the skip list is ready before Init requests
            // purchase updates.
            LoadReceipts();
        }

        public string UserId { get; private set; }

        #region Callbacks

        private void OnPurchaseUpdatesResponse(GetPurchaseUpdatesResponse responseDelegate)
        {
            ScLogger.D("Amazon Store: purchase updates callback.");

            if(responseDelegate == null)
            {
                return;
            }

            ScLogger.D("Amazon Store: purchase updates status: " + responseDelegate.Status);
            // Both successful and already-purchased statuses count as owned. Other statuses skip
            // the receipts but still follow HasMore.
            if(responseDelegate.Status == SuccessfulPurchaseStatus ||
                responseDelegate.Status == AlreadyPurchasedPurchaseStatus)
            {
                if(responseDelegate.Receipts != null)
                {
                    foreach(PurchaseReceipt receipt in responseDelegate.Receipts)
                    {
                        ScLogger.D("Amazon Store: purchase updates check sku: " + receipt.Sku +
                            ", receipt: " + receipt.ReceiptId);
                        // Matching is by receipt id only, so a receipt that has been finalized is
                        // not sent to OnSuccess again from updates.
                        if(_receiptItems.Exists(item => item.Receipt == receipt.ReceiptId))
                        {
                            continue;
                        }

                        ScLogger.D("Amazon Store: try to finalize interrupted transaction. Sku: " +
                            receipt.Sku + ". Receipt: " + receipt.ReceiptId);
                        OnSuccess(receipt.Sku,
                            new AmazonTransactionData(responseDelegate.AmazonUserData.UserId, receipt.ReceiptId));
                    }
                }
            }

            // Updates arrive in pages. Each page with HasMore asks for the next one with Reset
            // false, so this method runs again for every page.
            if(responseDelegate.HasMore)
            {
                AmazonIapV2Impl.Instance.GetPurchaseUpdates(new ResetInput { Reset = false });
            }
        }

        private void OnGetUserIdResponse(GetUserDataResponse userData)
        {
            // UserId stays empty until this reply arrives.
            UserId = userData.AmazonUserData.UserId;
            ScLogger.D("Amazon Store: get user info. User Id: " + UserId);
        }

        /// <summary>
        /// Forwards only when AmazonCompletedTxnController.HasInstance reports an instance.
        /// </summary>
        public void OnDisconnect()
        {
            if(UnitySingleton<AmazonCompletedTxnController>.HasInstance())
            {
                UnitySingleton<AmazonCompletedTxnController>.Instance.OnDisconnect();
            }
        }

        public void Buy(string id, PurchaseItemCurrency currency, int count)
        {
            // Rouble purchases do not use Amazon; they go to the main menu connection handler with
            // the requested count. Amazon purchases ignore the count and request one sku.
            if(currency == PurchaseItemCurrency.Rub)
            {
                UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.BuyItem(id, count);
                return;
            }

            ScLogger.D("Amazon Store: try to buy item: " + id);
            var skuInput = new SkuInput { Sku = id };
            // Stored before the request, so a failure reply without a receipt can still name the
            // sku.
            _currentBuyingId = id;
            AmazonIapV2Impl.Instance.Purchase(skuInput);
        }

        private void OnProductDataResponse(GetProductDataResponse response)
        {
            // A missing or empty product map gives the caller an empty list rather than null,
            // through ProductInfoGot.
            if(response.ProductDataMap == null || response.ProductDataMap.Count <= 0)
            {
                var strIds = string.Empty;
                if(_currentRequestedIds != null)
                {
                    foreach(string id in _currentRequestedIds)
                    {
                        strIds += id + "; ";
                    }
                }

                ScLogger.D("Amazon Store: getting product data FAIL! There is no such products. Ids: " + strIds);
                ProductInfoGot(null);
            }
            else
            {
                var skus = new List<string>();
                var products = new List<InappShortInfo>();
                var strIds = string.Empty;
                foreach(KeyValuePair<string, ProductData> kvp in response.ProductDataMap)
                {
                    skus.Add(kvp.Value.Sku);
                    strIds += " " + kvp.Value.Sku + ";";
                    // Each entry takes its id and price from the sku data; CurrencyCode is always
                    // empty for this store.
                    products.Add(new InappShortInfo
                                    {
                                        Id = kvp.Value.Sku,
                                        Price = kvp.Value.Price,
                                        CurrencyCode = string.Empty
                                    });
                }
                ProductInfoGot(products);
                ScLogger.D("Amazon Store: got information about products! Ids: " + strIds);
            }
        }

        private void OnPurchaseResultResponse(PurchaseResponse response)
        {
            // With no receipt there is no sku in the reply, so the failure uses the sku saved by
            // Buy.
            if(response.PurchaseReceipt == null)
            {
                ScLogger.D("Amazon Store: purchase FAILURE! Error during purchasing. response.PurchaseReceipt == null");
                OnFailure(_currentBuyingId);
            }
            else
            {
                var uid = response.AmazonUserData.UserId;
                var receipt = response.PurchaseReceipt.ReceiptId;
                var sku = response.PurchaseReceipt.Sku;
                ScLogger.D("Amazon Store: purchase response event. Sku: " + sku);
                if(response.Status == SuccessfulPurchaseStatus || response.Status == AlreadyPurchasedPurchaseStatus)
                {
                    ScLogger.D("Amazon Store: purchase SUCCESS! Sku: " + sku + "; Status: " + response.Status);
                    OnSuccess(sku, new AmazonTransactionData(uid, receipt));
                }
                else
                {
                    ScLogger.D("Amazon Store: purchase FAILURE! Purchase status: " + response.Status);
                    OnFailure(sku);
                }
            }
        }

        private void OnSuccess(string sku, AmazonTransactionData data)
        {
            // The completed-transaction controller is told first. Then fulfilment is reported to
            // Amazon and the receipt is saved, so later updates skip it.
            UnitySingleton<AmazonCompletedTxnController>.Instance.OnAmazonProductPurchased(data.Uid, data.Receipt);

            _currentBuyingId = null;
            ScLogger.D("Amazon Store: Try to Fulfillment.Receipt: " + data.Receipt);
            var notifyFulfillmentData = new NotifyFulfillmentInput
                { ReceiptId = data.Receipt, FulfillmentResult = "FULFILLED" };
            AmazonIapV2Impl.Instance.NotifyFulfillment(notifyFulfillmentData);

            // The saved entry holds the user id and the receipt id; only the receipt is compared
            // when updates are checked.
            _receiptItems.Add(new IdReceiptItem { Id = data.Uid, Receipt = data.Receipt });
            SaveReceipts();
        }

        private void OnFailure(string id)
        {
            // Looks up the product in the cached store reply. For raid_keys, a failed start-raid
            // response is stored and performed so the raid flow sees the failure, and the
            // transaction is cleared.
            var storeData = (StoreContent)SimpleSingleton<GlobalManager>.Instance.Requests["out.getstore"];
            ShopTabProduct product = storeData.GetItem(id);

            if(product != null && product.ItemsType == "raid_keys")
            {
                IResponse resp = StartRaidResponse.CreateResponseWithData(ResultCodes.UnknownFailReason, string.Empty);
                SimpleSingleton<GlobalManager>.Instance.Requests["out.startraid"] = resp;
                resp.Perfom();
                SimpleSingleton<ActiveTransactions>.Instance.ActiveTransaction = null;
            }

            // For other products the still-open transaction is marked Failed. After the raid
            // branch it is already null, so this step is skipped.
            if(SimpleSingleton<ActiveTransactions>.Instance.ActiveTransaction != null)
            {
                SimpleSingleton<ActiveTransactions>.Instance.ActiveTransaction.State =
                    Transaction.TransactionState.Failed;
            }

            _currentBuyingId = null;
        }

        #endregion

        #region Interface implementation

        public void Init()
        {
            ScLogger.D("Amazon Store: init");
            AmazonIapV2Impl.Instance.AddGetUserDataResponseListener(OnGetUserIdResponse);
            // Each listener is added before its request is sent. The closing updates request lets
            // OnPurchaseUpdatesResponse finalize receipts that are not yet in the saved list.
            AmazonIapV2Impl.Instance.GetUserData();
            AmazonIapV2Impl.Instance.AddGetProductDataResponseListener(OnProductDataResponse);
            AmazonIapV2Impl.Instance.AddPurchaseResponseListener(OnPurchaseResultResponse);
            AmazonIapV2Impl.Instance.AddGetPurchaseUpdatesResponseListener(OnPurchaseUpdatesResponse);
            AmazonIapV2Impl.Instance.GetPurchaseUpdates(new ResetInput { Reset = false });
        }

        public void Restore()
        {
        }

        /// <summary>
        /// Only one price request is tracked at a time: a new call replaces the callback and the id
        /// list of any request still pending.
        /// </summary>
        public void GetRealPrices(string[] ids, Action<List<InappShortInfo>> onFinish)
        {
            var strIds = string.Empty;
            for(var i = 0; i < ids.Length; i++)
            {
                strIds += ids[i] + "; ";
            }

            ScLogger.D("Amazon Store: get real prices of: " + strIds);

            _getProductsInfoAction = onFinish;

            var skus = new SkusInput { Skus = new List<string>() };
            foreach(string id in ids)
            {
                skus.Skus.Add(id);
            }

            _currentRequestedIds = ids;
            AmazonIapV2Impl.Instance.GetProductData(skus);
        }

        /// <summary>
        /// Runs the callback at most once per request, then clears it and the ids, so a later
        /// product reply without a new request is ignored.
        /// </summary>
        private void ProductInfoGot(List<InappShortInfo> list)
        {
            if(_getProductsInfoAction == null)
            {
                return;
            }

            if(list == null)
            {
                _getProductsInfoAction(new List<InappShortInfo>());
            }
            else
            {
                _getProductsInfoAction(list);
            }

            _getProductsInfoAction = null;
            _currentRequestedIds = null;
        }

        public void CancelAllTransactions()
        {
        }

        public string AdditionalFormattingForPrices(string price)
        {
            return price;
        }

        public JSONObject GetFinalizeTransactionRequest(TransactionData data)
        {
            var finalizeTransactionData = new JSONObject();

            finalizeTransactionData.AddField("type", "in.amazonfinalize");

            // A wrong data type marks the active transaction Failed, and the returned request then
            // carries only the type field.
            if(!(data is AmazonTransactionData))
            {
                ScLogger.D("Amazon Store: ERROR in finalizing transaction!");

                if(SimpleSingleton<ActiveTransactions>.Instance.ActiveTransaction != null)
                {
                    SimpleSingleton<ActiveTransactions>.Instance.ActiveTransaction.State =
                        Transaction.TransactionState.Failed;
                }
            }
            else
            {
                var amazonData = data as AmazonTransactionData;
                finalizeTransactionData.AddField("uid", amazonData.Uid);
                finalizeTransactionData.AddField(ReceiptKey, amazonData.Receipt);
            }

            return finalizeTransactionData;
        }

        #endregion

        /// <summary>
        /// Rewrites the whole list each time, then calls CustomPlayerPrefs.Save.
        /// </summary>
        private void SaveReceipts()
        {
            var receiptsJSON = new JSONObject();
            foreach(IdReceiptItem item in _receiptItems)
            {
                var itemJSON = new JSONObject();
                itemJSON.AddField(SkuKey, item.Id);
                itemJSON.AddField(ReceiptKey, item.Receipt);
                receiptsJSON.Add(itemJSON);
            }

            CustomPlayerPrefs.SetString(ReceiptsStorageKey, receiptsJSON.ToString());
            CustomPlayerPrefs.Save();
        }

        private void LoadReceipts()
        {
            _receiptItems.Clear();
            string savedData = CustomPlayerPrefs.GetString(ReceiptsStorageKey, string.Empty);
            var receiptsJSON = new JSONObject(savedData);
            // A missing or malformed saved value leaves the list empty. Each stored item needs
            // both a sku and a receipt field.
            if(!receiptsJSON.IsArray)
            {
                return;
            }

            for(var i = 0; i < receiptsJSON.Count; i++)
            {
                JSONObject itemJSON = receiptsJSON[i];
                string id = itemJSON.GetField(SkuKey).str;
                string receipt = itemJSON.GetField(ReceiptKey).str;
                _receiptItems.Add(new IdReceiptItem { Id = id, Receipt = receipt });
            }
        }

        /// <summary>
        /// One finalized purchase: Id holds the value written under the sku key, and Receipt holds
        /// the receipt id.
        /// </summary>
        protected class IdReceiptItem
        {
            public string Id;
            public string Receipt;
        }
    }
}
