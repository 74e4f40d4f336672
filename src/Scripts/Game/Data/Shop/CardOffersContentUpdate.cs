/*
 * Server notice that offers changed: Perfom empties the cached offers, notifying listeners, then
 * requests the shop and special offers again.
 */
namespace Assets.Scripts.Game.Data.Shop
{
	public class CardOffersContentUpdate : BaseResponse
	{
		public CardOffersContentUpdate()
		{
		}

		public override Interfaces.IResponse CreateInstance ()
		{
			return new CardOffersContentUpdate();
		}

		public override void Perfom ()
		{
			CardOffersContainer.Instance.UpdateOffers(new System.Collections.Generic.List<CardOffer>());
			MainMenuManager.Instance.ConnectionHandler.LoadShop();
			MainMenuManager.Instance.ConnectionHandler.LoadSpecialOffers();
		}
	}
}
