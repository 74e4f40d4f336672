/*
 * Decides whether a product can be bought right now. The checks run in order: connection, no
 * active transaction, a non-null product, then enough budget for credit products.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Steam;
using Assets.Scripts.UI;

namespace Assets.Scripts.Popups
{
	public static class StoreHelper
	{
		public static bool UserCanBuyItem(ShopTabProduct product)
		{
			if (!UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.IsConnected)
			{
				return false;
			}

			// This runs before the null check, so even a null product opens the in-progress popup
			// while a transaction is active. The popup opens only if it is not already shown.
			if (SimpleSingleton<ActiveTransactions>.Instance.ActiveTransaction != null)
			{
				if (!SimpleSingleton<PopupController>.Instance.HasPurchaseInProgressPopup())
					SimpleSingleton<PopupController>.Instance.ShowPurchaseInProgress();

				return false;
			}

			if (product == null)
			{
				return false;
			}

			var userState = (UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"];

			// Real-money products pass this check. A credit product needs Price no greater than
			// the budget: a price of 100 with a budget of 100 passes, and with a budget of 99 it
			// fails.
			return product.ChargeType != "credits" || !(product.Price > userState.GetMoneyBudget(product.ChargeType));
		}
	}
}
