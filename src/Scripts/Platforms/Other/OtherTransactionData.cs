/*
 * Transaction data holding the order id that OtherInappsHandler puts in finalize requests.
 */
using Assets.Scripts.Platforms.Steam;

namespace Assets.Scripts.Platforms.Other
{
    public class OtherTransactionData : TransactionData
    {
        public string OrderId
        {
            get;
            private set;
        }

        public OtherTransactionData(string orderId)
        {
            OrderId = orderId;
        }
    }
}
