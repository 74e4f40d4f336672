/*
 * Keeps Amazon purchase receipts in player prefs until the server confirms them.
 * OnAmazonProductPurchased, called from native code, adds a purchase to _completedOrders and
 * saves. Each frame, while MainMenuManager exists, every receipt not already in flight is sent
 * through ConnectionHandler.FinalizeTransaction and recorded in _finalizersInProgress. The
 * server's reply calls FinalizeTransaction here, which drops the receipt from both sets and saves.
 * OnDisconnect clears the in-flight set so unconfirmed receipts are sent again, and LateAwake
 * reloads the queue, so purchases survive a restart.
 */
using System.Linq;
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Serialization;
using Assets.Scripts.Steam;
using UnityEngine;

namespace Assets.Scripts.Platforms.Amazon
{
    public class AmazonCompletedTxnController : UnitySingleton<AmazonCompletedTxnController>
    {
        const string UidPrefsKey = "uid";
        const string ReceiptPrefsKey = "receipt";

        /// <summary>
        /// Receipts awaiting server confirmation. This is the only set written to prefs.
        /// </summary>
        private System.Collections.Generic.HashSet<AmazonTransactionData> _completedOrders = new System.Collections.Generic.HashSet<AmazonTransactionData>();
        /// <summary>
        /// Copies of receipts sent to the server and not yet answered, matched by receipt string
        /// rather than by object.
        /// </summary>
        private System.Collections.Generic.HashSet<AmazonTransactionData> _finalizersInProgress = new System.Collections.Generic.HashSet<AmazonTransactionData>();

        protected override void LateAwake()
        {
            base.LateAwake();
            Load();
        }

        /// <summary>
        /// Invokes from native code.
        /// </summary>
        /// <param name="receipt">Receipt returned by amazon store after purchase.</param>
        public void OnAmazonProductPurchased(string uid, string receipt)
        {
            _completedOrders.Add(new AmazonTransactionData(uid, receipt));
            Save();
        }

        private string GetPrefsKey()
        {
            // The key is per device, built from SystemInfo.deviceUniqueIdentifier.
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
                    if (_finalizersInProgress.Any(tr=>tr.Receipt == transactionData.Receipt))
                        continue;

                    _finalizersInProgress.Add(new AmazonTransactionData(transactionData.Uid, transactionData.Receipt));
                    // A new transaction is opened only when none is active and the connection is
                    // up. The finalize request is sent in either case.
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

        public void FinalizeTransaction(string receipt)
        {
            //finalized transaction no longer is in progress
            _finalizersInProgress.RemoveWhere(tr => tr.Receipt == receipt);

            //clear list from service finalized message
            _completedOrders.RemoveWhere(tr => tr.Receipt == receipt);
            Save();
        }

        /// <summary>
        /// Saves transaction queue in prefs
        /// </summary>
        private void Save()
        {
            // Rewrites the whole set on every call as a JSON array of "uid"/"receipt" objects,
            // replacing the previous value.
            var array = new JSONObject(new JSONObject[0]);
            foreach (var completedOrder in _completedOrders)
            {
                var obj = new JSONObject();
                obj.AddField(UidPrefsKey, completedOrder.Uid);
                obj.AddField(ReceiptPrefsKey, completedOrder.Receipt);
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
            // Content that is not a JSON array, such as the empty default, leaves the queue empty.
            if (jsonObj.IsArray)
            {
                for (var i = 0; i < jsonObj.Count; i++)
                {
                    var obj = jsonObj[i];
                    var uid = obj.GetField(UidPrefsKey).str;
                    var receipt = obj.GetField(ReceiptPrefsKey).str;
                    _completedOrders.Add(new AmazonTransactionData(uid, receipt));
                }
            }
        }
    }
}
