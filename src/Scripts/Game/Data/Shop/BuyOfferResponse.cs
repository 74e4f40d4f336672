/*
 * Handles the server reply to an offer purchase: on success it refreshes the player's cards and
 * skills, otherwise it clears the cached offers and reloads the shop and special offers.
 */
namespace Assets.Scripts.Game.Data.Shop
{
	public class BuyOfferResponse : BaseResponse
	{
		int _rc;
		string _uniqueStringId;

        public BuyOfferResponse()
        {
        }

        public override Interfaces.IResponse CreateInstance()
        {
            return new BuyOfferResponse();
        }

        public override Interfaces.IResponse Init(JSONObject json)
        {
            // A missing "rc" field is treated as 0, which Perfom takes as success.
            json.GetField(ref _rc, "rc", s => _rc = 0);

            return this;
        }

        public override void Perfom()
        {
            if (_rc == 0)
            {
                MainMenuManager.Instance.ConnectionHandler.GetMyCards();
                MainMenuManager.Instance.ConnectionHandler.GetMySkills();
            }
            else
            {
				CardOffersContainer.Instance.UpdateOffers(new System.Collections.Generic.List<CardOffer>());
				MainMenuManager.Instance.ConnectionHandler.LoadShop();
				MainMenuManager.Instance.ConnectionHandler.LoadSpecialOffers();
            }
        }
	}
}
