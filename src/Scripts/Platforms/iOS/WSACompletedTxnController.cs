/*
 * Durable queue of completed Windows Store purchases awaiting server finalization. Purchases are
 * added by OnWSAProductPurchased, and the queue is saved to CustomPlayerPrefs under a per-device
 * key and reloaded on LateAwake, so orders survive restarts. Each frame, Update sends every queued
 * order that is not already in flight. FinalizeTransaction is called when the server's finalize
 * reply arrives and removes the order from both sets. OnDisconnect clears the in-flight set so all
 * queued orders are sent again after reconnecting.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Serialization;
using Assets.Scripts.Steam;
using UniLinq;
using UnityEngine;
using Transaction = Assets.Scripts.Steam.Transaction;

namespace Assets.Scripts.Platforms.iOS
{
    public class WSACompletedTxnController : UnitySingleton<WSACompletedTxnController>
    {
        private const string ReceiptKey = "receipt";
        private const string TransactionIdKey = "transactionId";
        private const string ProductIdKey = "productId";

        /// <summary>
        /// Purchases not yet confirmed by the server; this set is what Save persists.
        /// </summary>
        private HashSet<WSATransactionData> _completedOrders = new HashSet<WSATransactionData>();
        /// <summary>
        /// Orders sent to the server whose reply has not arrived. Membership is checked by
        /// transaction id.
        /// </summary>
        private HashSet<WSATransactionData> _finalizersInProgress = new HashSet<WSATransactionData>();

        protected override void LateAwake()
        {
            base.LateAwake();

            Load();
        }

        /// <summary>
        /// Saves immediately so the purchase is kept if the app closes before finalization.
        /// </summary>
        public void OnWSAProductPurchased(string productId, string transactionId, string receipt)
        {
            _completedOrders.Add(new WSATransactionData(receipt, transactionId, productId));
            Save();
        }

        /// <summary>
        /// The key includes the device's unique identifier, so each device keeps its own queue.
        /// </summary>
        string GetPrefsKey()
        {
            return "transactions_in_progress_" + SystemInfo.deviceUniqueIdentifier;
        }

        private void Update()
        {
            SendToServer();
        }

        /// <summary>
        /// Does nothing until the main menu manager exists. An active transaction is created only
        /// if none exists and the connection is up. The finalize request is sent either way.
        /// </summary>
        private void SendToServer()
        {
            if (MainMenuManager.HasInstance())
            {
                foreach (var transactionData in _completedOrders)
                {
                    if (!_finalizersInProgress.Any(tr => tr.TransactionId == transactionData.TransactionId))
                    {
                        _finalizersInProgress.Add(transactionData);
                        if (ActiveTransactions.Instance.ActiveTransaction == null && MainMenuManager.Instance.ConnectionHandler.IsConnected)
                            ActiveTransactions.Instance.ActiveTransaction = new Transaction();
                        MainMenuManager.Instance.ConnectionHandler.FinalizeTransaction(transactionData);
                    }
                }
            }
        }

        public void OnDisconnect()
        {
            _finalizersInProgress.Clear();
        }

		/// <summary>
		/// Normalizes the id to the braced form before matching. "abc" becomes "{abc}", "{abc}" is
		/// unchanged, and an empty id becomes "{}". Ids stored without braces will therefore not
		/// match.
		/// </summary>
		public void FinalizeTransaction(string transactionId)
		{
			//wsa hax. sometimes they return transactionId without {} and sometimes with it
			if(string.IsNullOrEmpty(transactionId) || transactionId[0]!= '{')
				transactionId = string.Concat('{',transactionId,'}');

            _finalizersInProgress.RemoveWhere(tr => tr.TransactionId == transactionId);
            _completedOrders.RemoveWhere(tr => tr.TransactionId == transactionId);
            Save();
        }

        private void Save()
        {
            // Starts from an empty JSON array, so an empty queue is saved as an empty array and
            // overwrites older entries.
            var jArray = new JSONObject(new JSONObject[0]);
            foreach (var order in _completedOrders)
            {
                var json = new JSONObject();
                json.AddField(ReceiptKey, order.Receipt);
                json.AddField(TransactionIdKey, order.TransactionId);
                json.AddField(ProductIdKey, order.ProductId);
                jArray.Add(json);
            }

            CustomPlayerPrefs.SetString(GetPrefsKey(), jArray.ToString());
            CustomPlayerPrefs.Save();
        }

        /// <summary>
        /// Replaces the in-memory queue with the saved one. A missing or non-array value leaves the
        /// queue empty.
        /// </summary>
        private void Load()
        {
            _completedOrders.Clear();
            var str = CustomPlayerPrefs.GetString(GetPrefsKey(), string.Empty);
            var jArray = new JSONObject(str);
            
            if (jArray.IsArray)
            {
                for (int i = 0; i < jArray.Count; i++)
                {
                    var jstr = jArray[i];
                    var receipt = jstr.GetField(ReceiptKey).str;
                    var transactionId = jstr.GetField(TransactionIdKey).str;
                    var productId = jstr.GetField(ProductIdKey).str;
					
                    _completedOrders.Add(new WSATransactionData(receipt, transactionId, productId));
                }
            }
        }
    }
}
