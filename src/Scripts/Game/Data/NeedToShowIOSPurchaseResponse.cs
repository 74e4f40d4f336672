using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Log;
using Assets.Scripts.Platforms.Inapps;
using Assets.Scripts.Popups;
using Assets.Scripts.Steam;

namespace Assets.Scripts.Game.Data
{
    /// <summary>
    /// The server asks the client to buy a store item through the platform's own purchase flow.
    /// The item is looked up in the store content and handed to the in-app purchase handler.
    /// </summary>
    public class NeedToShowIOSPurchaseResponse : BaseResponse
    {
        private string _itemId;

        public string ItemId
        {
            get { return _itemId; }
        }

        public override IResponse Init(JSONObject json)
        {
            base.Init(json);
            json.GetField(ref _itemId, TYPE_KEY_ITEM_ID, s => _itemId = null);
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new NeedToShowIOSPurchaseResponse();
        }

        public override void Perfom()
        {
            var storeContent = (StoreContent)GlobalManager.Instance.Requests["out.getstore"];
            ShopTabProduct product = storeContent.GetItem(_itemId);
            if (product == null)
            {
                ScLogger.E("Purchase needed for an unknown store item: " + _itemId);
                return;
            }

            SimpleSingleton<ActiveTransactions>.Instance.ActiveTransaction = new Transaction();
            SimpleSingleton<PopupController>.Instance.ShowPurchaseInProgress();
            InappsController.Buy(product.Name, product.Currency, 1);
        }
    }
}
