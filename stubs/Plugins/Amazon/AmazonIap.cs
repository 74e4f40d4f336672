// Stand-in for the Amazon In-App Purchasing v2 plug-in (com.amazon.device.iap.cpt): no Amazon store here, so every request answers NOT_SUPPORTED with no user, products or receipts.
using System.Collections.Generic;

namespace com.amazon.device.iap.cpt
{
    public delegate void GetUserDataResponseDelegate(GetUserDataResponse response);

    public delegate void GetProductDataResponseDelegate(GetProductDataResponse response);

    public delegate void PurchaseResponseDelegate(PurchaseResponse response);

    public delegate void GetPurchaseUpdatesResponseDelegate(GetPurchaseUpdatesResponse response);

    /// <summary>
    /// The Amazon IAP client. The store is absent: each request is answered on the next frame,
    /// to the listeners added for its kind, with Status "NOT_SUPPORTED", an empty user, and no
    /// products or receipts. Fulfilment notices go nowhere.
    /// </summary>
    public class AmazonIapV2Impl
    {
        private const string NotSupported = "NOT_SUPPORTED";

        private static AmazonIapV2Impl _instance;

        private readonly List<GetUserDataResponseDelegate> _userDataListeners = new List<GetUserDataResponseDelegate>();
        private readonly List<GetProductDataResponseDelegate> _productDataListeners = new List<GetProductDataResponseDelegate>();
        private readonly List<PurchaseResponseDelegate> _purchaseListeners = new List<PurchaseResponseDelegate>();
        private readonly List<GetPurchaseUpdatesResponseDelegate> _purchaseUpdatesListeners = new List<GetPurchaseUpdatesResponseDelegate>();

        private AmazonIapV2Impl()
        {
        }

        /// <summary>The one client.</summary>
        public static AmazonIapV2Impl Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AmazonIapV2Impl();
                }
                return _instance;
            }
        }

        public void AddGetUserDataResponseListener(GetUserDataResponseDelegate listener)
        {
            _userDataListeners.Add(listener);
        }

        public void AddGetProductDataResponseListener(GetProductDataResponseDelegate listener)
        {
            _productDataListeners.Add(listener);
        }

        public void AddPurchaseResponseListener(PurchaseResponseDelegate listener)
        {
            _purchaseListeners.Add(listener);
        }

        public void AddGetPurchaseUpdatesResponseListener(GetPurchaseUpdatesResponseDelegate listener)
        {
            _purchaseUpdatesListeners.Add(listener);
        }

        /// <summary>Answers with no user (empty ids).</summary>
        public void GetUserData()
        {
            GetUserDataResponse response = new GetUserDataResponse();
            response.Status = NotSupported;
            response.AmazonUserData = new AmazonUserData();
            UnityEngine.EngineLoop.Post(() =>
            {
                foreach (GetUserDataResponseDelegate listener in _userDataListeners.ToArray())
                {
                    listener(response);
                }
            });
        }

        /// <summary>Answers with no products.</summary>
        public void GetProductData(SkusInput skusInput)
        {
            GetProductDataResponse response = new GetProductDataResponse();
            response.Status = NotSupported;
            response.ProductDataMap = new Dictionary<string, ProductData>();
            UnityEngine.EngineLoop.Post(() =>
            {
                foreach (GetProductDataResponseDelegate listener in _productDataListeners.ToArray())
                {
                    listener(response);
                }
            });
        }

        /// <summary>Nothing can be bought: answers with no receipt.</summary>
        public void Purchase(SkuInput skuInput)
        {
            PurchaseResponse response = new PurchaseResponse();
            response.Status = NotSupported;
            response.AmazonUserData = new AmazonUserData();
            response.PurchaseReceipt = null;
            UnityEngine.EngineLoop.Post(() =>
            {
                foreach (PurchaseResponseDelegate listener in _purchaseListeners.ToArray())
                {
                    listener(response);
                }
            });
        }

        /// <summary>Answers with no receipts and nothing more to fetch.</summary>
        public void GetPurchaseUpdates(ResetInput resetInput)
        {
            GetPurchaseUpdatesResponse response = new GetPurchaseUpdatesResponse();
            response.Status = NotSupported;
            response.AmazonUserData = new AmazonUserData();
            response.Receipts = new List<PurchaseReceipt>();
            response.HasMore = false;
            UnityEngine.EngineLoop.Post(() =>
            {
                foreach (GetPurchaseUpdatesResponseDelegate listener in _purchaseUpdatesListeners.ToArray())
                {
                    listener(response);
                }
            });
        }

        /// <summary>No store to tell: the notice goes nowhere.</summary>
        public void NotifyFulfillment(NotifyFulfillmentInput notifyFulfillmentInput)
        {
        }
    }

    /// <summary>The Amazon customer (empty ids when nobody is signed in).</summary>
    public class AmazonUserData
    {
        public string UserId = string.Empty;
    }

    /// <summary>One sku to buy.</summary>
    public class SkuInput
    {
        public string Sku { get; set; }
    }

    /// <summary>Skus whose product data is wanted.</summary>
    public class SkusInput
    {
        public List<string> Skus { get; set; }
    }

    /// <summary>Reset false asks only for the updates since the last call.</summary>
    public class ResetInput
    {
        public bool Reset { get; set; }
    }

    /// <summary>Tells the store a receipt was fulfilled (or not).</summary>
    public class NotifyFulfillmentInput
    {
        public string ReceiptId { get; set; }
        public string FulfillmentResult { get; set; }
    }

    /// <summary>A store product.</summary>
    public class ProductData
    {
        public string Sku { get; set; }
        public string Price { get; set; }
    }

    /// <summary>A purchase receipt.</summary>
    public class PurchaseReceipt
    {
        public string ReceiptId { get; set; }
        public string Sku { get; set; }
    }

    public class GetUserDataResponse
    {
        public string Status { get; set; }
        public AmazonUserData AmazonUserData { get; set; }
    }

    public class GetProductDataResponse
    {
        public string Status { get; set; }
        public Dictionary<string, ProductData> ProductDataMap { get; set; }
    }

    public class PurchaseResponse
    {
        public string Status { get; set; }
        public AmazonUserData AmazonUserData { get; set; }
        public PurchaseReceipt PurchaseReceipt { get; set; }
    }

    public class GetPurchaseUpdatesResponse
    {
        public string Status { get; set; }
        public AmazonUserData AmazonUserData { get; set; }
        public List<PurchaseReceipt> Receipts { get; set; }
        public bool HasMore { get; set; }
    }
}
