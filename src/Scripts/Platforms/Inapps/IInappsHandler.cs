using System;
using System.Collections.Generic;

namespace Assets.Scripts.Platforms.Inapps
{
    /// <summary>
    /// One store's purchase flow: buying, restoring, finalizing with the game server and reading
    /// the store's own prices. A purchase counts only when the store confirms it.
    /// </summary>
    public interface IInappsHandler
    {
        void Init();

        void Restore();

        void OnDisconnect();

        void Buy(string id, PurchaseItemCurrency currency, int count);

        JSONObject GetFinalizeTransactionRequest(TransactionData data);

        void GetRealPrices(string[] ids, Action<List<InappShortInfo>> onFinish);

        void CancelAllTransactions();

        string AdditionalFormattingForPrices(string price);
    }
}
