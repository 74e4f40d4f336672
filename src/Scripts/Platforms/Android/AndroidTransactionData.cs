/*
 * Record of one Google Play purchase, set only in the constructor. The controller uses the order
 * id as its identity, and the signature and original purchase JSON travel with it when finalizing.
 */
namespace Assets.Scripts.Platforms.Android
{
    /// <summary>
    /// Immutable
    /// </summary>
    public class AndroidTransactionData : TransactionData
    {
        public AndroidTransactionData(string orderId, string signature, string json)
        {
            OrderId = orderId;
            Signature = signature;
            JSON = json;
        }

        public string OrderId { get; private set; }
        public string Signature { get; private set; }
        public string JSON { get; private set; }
    }
}
