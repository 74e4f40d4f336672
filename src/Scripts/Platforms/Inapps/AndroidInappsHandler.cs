/*
 * Google Play purchase handler. Credit purchases go to the game server, and real-money purchases
 * go through the Prime31 IAP plugin. Successful purchases are handed to
 * AndroidCompletedTxnController with their order id, signature and receipt JSON. _billingSupported
 * stays false until the plugin raises billingSupportedEvent after Init, so Buy and GetRealPrices
 * fail or return nothing before that. Price queries get an empty list while a purchase is pending.
 * Failures update the shared ActiveTransactions entry, and failed raid key purchases also replay a
 * start-raid response. GetFinalizeTransactionRequest builds the JSON that asks the server to
 * finalize a stored transaction.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Engine.MonoBehaviourSimulation;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Log;
using Assets.Scripts.Platforms.Android;
using Assets.Scripts.Steam;
using Prime31;
using UnityEngine;

namespace Assets.Scripts.Platforms.Inapps
{
    public class AndroidInappsHandler : IPausable, IInappsHandler
    {
        /// <summary>
        /// True from the start of a real-money purchase until the plugin's purchase callback runs.
        /// While it is set, GetRealPrices answers with an empty list.
        /// </summary>
        private bool _blockGettingRealPrices;
        /// <summary>
        /// Set only by the plugin's billing events. OnApplicationPause re-initializes the plugin
        /// when resuming while it is still false.
        /// </summary>
        private bool _billingSupported;

        /// <summary>
        /// Subscribes to engine messages so OnApplicationPause is delivered.
        /// </summary>
        public AndroidInappsHandler()
        {
            MonoBehaviourMessagesManager.Instance.Subscribe(this);
        }

        /// <summary>
        /// Unsubscribes only when the message manager still exists.
        /// </summary>
        ~AndroidInappsHandler()
        {
            if (MonoBehaviourMessagesManager.HasInstance())
                MonoBehaviourMessagesManager.Instance.Unsubscribe(this);
        }

        /// <summary>
        /// Event handlers are attached before InitPrimePlugin, so the billing result raised by
        /// initialization is not missed. Calling Init again would attach them twice.
        /// </summary>
        public void Init()
        {
            AndroidCompletedTxnController.Instance.Init();
            GoogleIABManager.billingSupportedEvent += delegate
                                                      {
                                                          _billingSupported = true;
                                                          ScLogger.D("Googleplay Store: billing supported");
                                                      };
            GoogleIABManager.billingNotSupportedEvent += delegate(string error)
                                                         {
                                                             _billingSupported = false;
                                                             ScLogger.D("Googleplay Store: billing NOT supported, reason: " +
                                                                        error);
                                                         };
            InitPrimePlugin();
        }

        /// <summary>
        /// Can run more than once, from Init and from OnApplicationPause. Each run re-initializes
        /// the plugin and re-tags its "prime[31]" object "Undestroyable".
        /// </summary>
        private void InitPrimePlugin()
        {
            IAP.init("YOUR_GOOGLE_PLAY_LICENSE_KEY");
            var gameObject = GameObject.Find("prime[31]");
            gameObject.tag = "Undestroyable";
        }

        public void Restore()
        {
        }

        public void OnDisconnect()
        {
            if (AndroidCompletedTxnController.HasInstance())
                AndroidCompletedTxnController.Instance.OnDisconnect();
        }

        /// <summary>
        /// Only Credits goes to the server, where count is honoured. Any other currency, including
        /// Unknown, takes the Google Play path, which buys a single consumable and ignores count.
        /// </summary>
        public void Buy(string id, PurchaseItemCurrency currency, int count)
        {
            if (currency == PurchaseItemCurrency.Credits)
                MainMenuManager.Instance.ConnectionHandler.BuyItem(id, count);
            else
            {
                if (!_billingSupported)
                {
                    ScLogger.D("Googleplay Store: billing is not supported, can not buy!");
                    FailPurchase(id);
                    return;
                }
                ScLogger.D("Googleplay Store: try to purchase item with id: " + id);
                _blockGettingRealPrices = true;

                IAP.purchaseConsumableProduct(id, delegate(GooglePurchase googlePurchase, bool success, string error)
                                                  {
                                                      // Cleared before anything else, so price queries
                                                      // resume whether the purchase succeeded or failed.
                                                      _blockGettingRealPrices = false;
                                                      // A purchase counts as failed if the plugin reports
                                                      // no success or returns any non-empty error.
                                                      if (!success || !string.IsNullOrEmpty(error))
                                                      {
                                                          ScLogger.D(string.Format("Googleplay Store: purchase failure. Success: {0}. Error: {1}", success, error));
                                                          FailPurchase(id);
                                                      }
                                                      else
                                                      {
                                                          var orderId = googlePurchase.orderId;

                                                          // An empty order id is replaced with a new GUID so
                                                          // the completed-transaction controller still gets a
                                                          // key to store.
                                                          if (string.IsNullOrEmpty(orderId))
                                                              orderId = Guid.NewGuid().ToString();

                                                          AndroidCompletedTxnController.Instance.
                                                              OnAndroidProductPurchased(orderId,
                                                                                        googlePurchase.signature,
                                                                                        googlePurchase.originalJson);
                                                          ScLogger.D("Googleplay Store: purchase successed, json: " +
                                                                     googlePurchase.originalJson);
                                                      }
                                                  });
            }
        }

        /// <summary>
        /// Looks up the item in the cached store content. For raid keys it stores and performs a
        /// StartRaidResponse built with code 3, then clears the active transaction. A cleared
        /// transaction skips the Failed marking below, so only non-raid failures reach the Failed
        /// state.
        /// </summary>
        private void FailPurchase(string id)
        {
            var storeContent = (StoreContent)GlobalManager.Instance.Requests["out.getstore"];
            var item = storeContent.GetItem(id);
            if (item != null && item.ItemsType == "raid_keys")
            {
                var startRaidResponse = Game.Friends.StartRaidResponse.CreateResponseWithData(3, string.Empty);
                GlobalManager.Instance.Requests["out.startraid"] = startRaidResponse;
                startRaidResponse.Perfom();
                ActiveTransactions.Instance.ActiveTransaction = null;
            }
            if (ActiveTransactions.Instance.ActiveTransaction != null)
                ActiveTransactions.Instance.ActiveTransaction.State = Transaction.TransactionState.Failed;
        }

        /// <summary>
        /// Unless blocked, asks the plugin for product data and maps each product to an
        /// InappShortInfo with the store's price string and currency code. A blocked state, missing
        /// billing, or a null or empty product list all produce an empty list, and onFinish is
        /// still called.
        /// </summary>
        public void GetRealPrices(string[] ids, Action<List<InappShortInfo>> onFinish)
        {
            if (_blockGettingRealPrices || !_billingSupported)
            {
                if (!_billingSupported)
                    ScLogger.D("Googleplay Store: billing is not supported, can not get real prices!");
                onFinish.Invoke(new List<InappShortInfo>());
                return;
            }
            IAP.requestProductData(new string[] { }, ids, delegate(List<IAPProduct> products)
                                                          {
                                                              var result = new List<InappShortInfo>();
                                                              if (products == null || products.Count == 0)
                                                              {
                                                                  ScLogger.D("Googleplay Store: information about products can not be loaded!");
                                                                  onFinish(result);
                                                                  return;
                                                              }
                                                              foreach (var p in products)
                                                              {
                                                                  result.Add(
                                                                      new InappShortInfo
                                                                      {
                                                                          Id = p.productId,
                                                                          CurrencyCode = p.currencyCode,
                                                                          Price = p.price
                                                                      });
                                                                  ScLogger.D("Googleplay Store: update info about product. Id: " + p.productId + "; CurrencyCode: " + p.currencyCode + "; Price: " + p.price + " .");
                                                              }
                                                              onFinish(result);
                                                          });
        }

        /// <summary>
        /// Only logs; pending Google Play purchases are not cancelled.
        /// </summary>
        public void CancelAllTransactions()
        {
            ScLogger.D("Googleplay Store: on application pause");
        }

        /// <summary>
        /// Runs on resume only. It retries plugin initialization so billing can become available
        /// after an earlier failure.
        /// </summary>
        public void OnApplicationPause(bool pause)
        {
            if (!pause && !_billingSupported)
                InitPrimePlugin();
        }

        /// <summary>
        /// Walks the price from right to left. Separators are kept until one is found with exactly
        /// two kept characters to its right. That one is treated as the decimal mark, and every
        /// separator further left is dropped. For "1,234.56": "6" and "5" are kept (c=2), "." is
        /// kept and sets t, "4", "3" and "2" are kept, "," is skipped, and "1" is kept. Reversed,
        /// the result is "1234.56". "1.234" has no such separator and stays "1.234".
        /// </summary>
        public string AdditionalFormattingForPrices(string price)
        {
            var c = 0;
            var t = false;
            var s = new System.Text.StringBuilder();
            for (var i = price.Length - 1; i >= 0; i--)
            {
                if (",.".Contains(price[i] + string.Empty))
                {
                    if (t)
                        continue;
                    // c counts characters already appended, so c==2 means this separator has two
                    // kept characters after it.
                    if (c == 2)
                        t = true;
                    s.Append(price[i]);
                }
                else
                    s.Append(price[i]);
                c++;
            }
            var arr = s.ToString().ToCharArray();
            Array.Reverse(arr);
            return new string(arr);
        }

        /// <summary>
        /// Builds an "in.androidfinalize" request with the order id, signature and original
        /// purchase JSON. For data that is not AndroidTransactionData, it marks the active
        /// transaction Failed and returns the request with only its type.
        /// </summary>
        public JSONObject GetFinalizeTransactionRequest(TransactionData data)
        {
            var json = new JSONObject();
            json.AddField("type", "in.androidfinalize");
            var dataein = data as AndroidTransactionData;
            if (dataein == null)
            {
                ScLogger.D("Googleplay Store: ERROR in finalizing transaction!");
                if (ActiveTransactions.Instance.ActiveTransaction != null)
                    ActiveTransactions.Instance.ActiveTransaction.State = Transaction.TransactionState.Failed;
                return json;
            }
            json.AddField("orderid", dataein.OrderId);
            json.AddField("sig", dataein.Signature);
            json.AddField("originalJson", dataein.JSON);
            return json;
        }
    }
}
