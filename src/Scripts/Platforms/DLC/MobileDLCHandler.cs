/*
 * Starts a mobile start-pack purchase: it logs the product, opens a fresh active transaction,
 * shows the purchase-in-progress popup and asks InappsController to buy one unit in the product's
 * currency. Init does nothing.
 */
namespace Assets.Scripts.Platforms.DLC
{
    using Assets.Scripts.Engine;
    using Assets.Scripts.Game.Data;
    using Assets.Scripts.Log;
    using Assets.Scripts.Platforms.Inapps;
    using Assets.Scripts.Popups;
    using Assets.Scripts.Steam;

    public class MobileDLCHandler : IDLCHandler
    {
        #region Interface implementation

        public void Init()
        {
        }

        public void Buy(StartPackProduct product)
        {
            ScLogger.D("DLC: start buying DLC: " + product.Name);
            SimpleSingleton<ActiveTransactions>.Instance.ActiveTransaction = new Transaction();
            SimpleSingleton<PopupController>.Instance.ShowPurchaseInProgress();
            InappsController.Buy(product.Name, product.Currency, 1);
        }

        #endregion
    }
}
