namespace Assets.Scripts.Platforms.iOS
{
    /// <summary>
    /// Immutable. A Windows Store purchase waiting to be finalized by the game server.
    /// </summary>
    public class WSATransactionData : TransactionData
    {
        public WSATransactionData(string receipt, string transactionId, string productId)
        {
            Receipt = receipt;
            TransactionId = transactionId;
            ProductId = productId;
        }

        public string Receipt { get; private set; }
        public string TransactionId { get; private set; }
        public string ProductId { get; private set; }
    }
}
