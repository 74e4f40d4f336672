/*
 * Transaction data holding the Steam order id used in finalize requests.
 */
namespace Assets.Scripts.Platforms.Steam
{
    public class SteamTransactionData : TransactionData
    {
        public string OrderId
        {
            get;
            private set;
        }

        public SteamTransactionData(string orderId)
        {
            OrderId = orderId;
        }
    }
}
