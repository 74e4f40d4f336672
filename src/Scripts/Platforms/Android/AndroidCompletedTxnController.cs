/*
 * Keeps Google Play purchases (order id, signature and the original purchase JSON) in player prefs
 * until the server confirms them. OnAndroidProductPurchased, called from native code, adds a
 * purchase and saves. While MainMenuManager exists, Update sends each order not yet in flight
 * through ConnectionHandler.FinalizeTransaction and records a copy in _finalizersInProgress.
 * FinalizeTransaction, given the confirmed order id, removes it from both sets and saves.
 * OnDisconnect empties the in-flight set so pending orders are resent after reconnecting, and
 * LateAwake restores the queue.
 */
using System.Linq;
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Serialization;
using Assets.Scripts.Steam;
using UnityEngine;

namespace Assets.Scripts.Platforms.Android
{
    public class AndroidCompletedTxnController : UnitySingleton<AndroidCompletedTxnController>
    {
        const string OrderIdPrefsKey = "orderid";
        const string SignaturePrefsKey = "sig";
        const string OriginalJSONPrefsKey = "originalJson";

        /// <summary>
        /// Orders awaiting confirmation. Only this set is persisted.
        /// </summary>
        private System.Collections.Generic.HashSet<AndroidTransactionData> _completedOrders = new System.Collections.Generic.HashSet<AndroidTransactionData>();
        /// <summary>
        /// In-flight copies compared by OrderId, so an order with the same id is not sent again
        /// while its request is pending.
        /// </summary>
        private System.Collections.Generic.HashSet<AndroidTransactionData> _finalizersInProgress = new System.Collections.Generic.HashSet<AndroidTransactionData>();

        protected override void LateAwake()
        {
            base.LateAwake();
            Load();
        }

        /// <summary>
        /// Invokes from native code.
        /// </summary>
        public void OnAndroidProductPurchased(string orderId, string signature, string json)
        {
            _completedOrders.Add(new AndroidTransactionData(orderId, signature, json));
            Save();
        }

        private string GetPrefsKey()
        {
            // Per-device key: the "transactions_in_progress_" prefix followed by
            // SystemInfo.deviceUniqueIdentifier.
            return "transactions_in_progress_" + SystemInfo.deviceUniqueIdentifier;
        }

        private void Update()
        {
            SendToServer();
        }

        private void SendToServer()
        {
            if (MainMenuManager.HasInstance())
            {
                foreach (var transactionData in _completedOrders)
                {
                    //check is transaction in progress
                    if (_finalizersInProgress.Any(tr=>tr.OrderId == transactionData.OrderId))
                        continue;

                    _finalizersInProgress.Add(new AndroidTransactionData(transactionData.OrderId, transactionData.Signature, transactionData.JSON));
                    // A transaction is opened only when none is active and the connection is up.
                    // The request goes out regardless.
                    if (ActiveTransactions.Instance.ActiveTransaction == null && MainMenuManager.Instance.ConnectionHandler.IsConnected)
                    {
                        ActiveTransactions.Instance.ActiveTransaction = new Transaction();
                    }
                    MainMenuManager.Instance.ConnectionHandler.FinalizeTransaction(transactionData);
                }
            }
        }

        public void OnDisconnect()
        {
            _finalizersInProgress.Clear();
        }

        /// <summary>
        /// The argument is compared with OrderId, so callers pass the order id of the confirmed
        /// purchase.
        /// </summary>
        public void FinalizeTransaction(string transactionId)
        {
            //finalized transaction no longer is in progress
            _finalizersInProgress.RemoveWhere(tr => tr.OrderId == transactionId);

            //clear list from service finalized message
            _completedOrders.RemoveWhere(tr => tr.OrderId == transactionId);
            Save();
        }

        /// <summary>
        /// Saves transaction queue in prefs
        /// </summary>
        private void Save()
        {
            // Each entry is saved under "orderid", "sig" and "originalJson", the same three keys
            // Load reads back. The whole set replaces the stored value on every call.
            var array = new JSONObject(new JSONObject[0]);
            foreach (var completedOrder in _completedOrders)
            {
                var obj = new JSONObject();
                obj.AddField(OrderIdPrefsKey, completedOrder.OrderId);
                obj.AddField(SignaturePrefsKey, completedOrder.Signature);
                obj.AddField(OriginalJSONPrefsKey, completedOrder.JSON);
                array.Add(obj);
            }

            CustomPlayerPrefs.SetString(GetPrefsKey(), array.ToString());
            CustomPlayerPrefs.Save();
        }

        /// <summary>
        /// Loads transaction queue from prefs.
        /// </summary>
        private void Load()
        {
            _completedOrders.Clear();
            var jsonString = CustomPlayerPrefs.GetString(GetPrefsKey(), string.Empty);
            var jsonObj = new JSONObject(jsonString);
            // Content that is not a JSON array, including the empty default, leaves the queue
            // empty.
            if (jsonObj.IsArray)
            {
                for (var i = 0; i < jsonObj.Count; i++)
                {
                    var obj = jsonObj[i];
                    var orderId = obj.GetField(OrderIdPrefsKey).str;
                    var signature = obj.GetField(SignaturePrefsKey).str;
                    var json = obj.GetField(OriginalJSONPrefsKey).str;
                    _completedOrders.Add(new AndroidTransactionData(orderId, signature, json));
                }
            }
        }
    }
}
