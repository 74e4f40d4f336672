/*
 * Fallback purchase handler for builds without a platform store. All purchases go to the game
 * server as single items. Prices come from the cached store content rather than a platform store.
 * Pending transactions are tracked through SteamCompletedTxnController, which Init creates and
 * OnDisconnect resets. Finalize requests carry only an order id from OtherTransactionData.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Log;
using Assets.Scripts.Platforms.Other;
using Assets.Scripts.Steam;

namespace Assets.Scripts.Platforms.Inapps
{
    public class OtherInappsHandler : IInappsHandler
    {
        public void Init()
        {
            // Touches the singleton only to make it exist.
            SteamCompletedTxnController.Instance.EmptyMethodToCreateInstance();
        }

        public void Restore()
        {
        }

        public void OnDisconnect()
        {
            SteamCompletedTxnController.Instance.OnDisconnect();
        }

        public void Buy(string id, PurchaseItemCurrency currency, int count)
        {
            // Always buys one item; currency and count are ignored.
            MainMenuManager.Instance.ConnectionHandler.BuyItem(id, 1);
        }

        /// <summary>
        /// Data that is not OtherTransactionData marks the active transaction Failed and yields an
        /// "in.finalizetxn" request with no order id.
        /// </summary>
        public JSONObject GetFinalizeTransactionRequest(TransactionData data)
        {
            var json = new JSONObject();
            json.AddField("type", "in.finalizetxn");
            var dataein = data as OtherTransactionData;
            if (dataein == null)
            {
                ScLogger.E("Unknown Store: ERROR in finalizing transaction!");
                if (ActiveTransactions.Instance.ActiveTransaction != null)
                    ActiveTransactions.Instance.ActiveTransaction.State = Transaction.TransactionState.Failed;
                return json;
            }
            json.AddField("orderid", dataein.OrderId);
            return json;
        }

        /// <summary>
        /// Ids missing from the cached store content are skipped, so the list can be shorter than
        /// ids. onFinish runs synchronously.
        /// </summary>
        public void GetRealPrices(string[] ids, Action<List<InappShortInfo>> onFinish)
        {
            var res = new List<InappShortInfo>();
            var storeContent = (StoreContent)GlobalManager.Instance.Requests["out.getstore"];
            for (var i = 0; i < ids.Length; i++)
            {
                var item = storeContent.GetItem(ids[i]);
                if (item != null)
                    res.Add(new InappShortInfo { Id = ids[i], Price = item.RealMoneyPriceString, CurrencyCode = item.Currency });
            }
            onFinish.Invoke(res);
        }

        public void CancelAllTransactions()
        {
        }

        public string AdditionalFormattingForPrices(string price)
        {
            return price;
        }
    }
}
