/*
 * Pairs an Amazon purchase uid with its receipt. Both are set only in the constructor, and the
 * controller matches entries by receipt.
 */
namespace Assets.Scripts.Platforms.Amazon
{
    /// <summary>
    /// Immutable
    /// </summary>
    public class AmazonTransactionData : TransactionData
    {
        public AmazonTransactionData(string uid, string receipt)
        {
            Uid = uid;
            Receipt = receipt;
        }

        public string Uid { get; private set; }
        public string Receipt { get; private set; }
    }
}
