/*
 * Tests the store end to end: opening the shop from the home screen, buying boosters with credits,
 * a refused real-money purchase, a purchase the server cannot charge, opening a booster, the
 * rarity tip, promo codes, the price list and granting an e-mail. Client state is read from
 * GlobalManager's Requests entries (userstate, out.mycards, out.openbooster, out.pricelist) and
 * compared with the server's account, which Me finds by the client's uid. The purchase tests call
 * OpenShop first and then Buy, which waits until the purchase popup shows either its completed
 * panel or its failed panel.
 */
using System.Text.Json.Nodes;
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Missions.NewMissions;
using Assets.Scripts.Popups;
using Assets.Scripts.UI.SceneContollers.BoosterOpener;
using GameServer;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>The shop, purchases, the booster opener, the rarity tip, promo codes, the price list and the e-mail grant.</summary>
    public class ShopTests : ClientTest
    {
        /// <summary>
        /// The cast fails if the userstate entry holds another type; the entry is read on every
        /// use, so a newer userstate is picked up.
        /// </summary>
        private static UserState User => (UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"];

        /// <summary>
        /// The null-forgiving operator assumes that the server holds an account with the client's
        /// uid, which is the case once the client has signed in.
        /// </summary>
        private Account Me => Server.State.FindByUid(User.Uid)!;

        /// <summary>Signs in, closes the new missions popup of a first visit and opens the shop with the home screen's button.</summary>
        private StorePopup OpenShop()
        {
            SignInAsGuest();
            Assert.True(RunUntil(() => Object.FindObjectOfType<NewMissionsListPopup>() != null, 10f));
            // Closes the popup through its own Close method rather than a click.
            Object.FindObjectOfType<NewMissionsListPopup>().Close();
            Player.Player.Click("_shopButton");
            // Checks activeInHierarchy as well as presence, so the clicks that follow land on a
            // tile that is shown.
            Assert.True(RunUntil(() => Find("BoosterTile1") != null && Find("BoosterTile1").activeInHierarchy, 10f), "shop");
            return Object.FindObjectOfType<StorePopup>();
        }

        /// <summary>Selects a booster tile and clicks buy; ends when the purchase popup shows the transaction's end.</summary>
        private PurchaseInProgressPopup Buy(string tile)
        {
            Player.Player.Click(tile);
            Player.Player.Click("OpenBuyPopupButton");
            // The pattern match both finds the popup and binds it. The wait ends on either
            // outcome, so callers assert which panel is active; 20 seconds covers the whole round
            // trip of the purchase.
            Assert.True(RunUntil(() => Object.FindObjectOfType<PurchaseInProgressPopup>() is PurchaseInProgressPopup p && (p.Completed.activeSelf || p.Failed.activeSelf), 20f), "purchase ended");
            return Object.FindObjectOfType<PurchaseInProgressPopup>();
        }

        [Fact]
        public void TheShopButtonShowsTheServersBoostersCheapestFirst()
        {
            OpenShop();
            // Tiles are read by name in slot order, so the expected product order checks that the
            // shop sorts by price.
            var tiles = new[] { "BoosterTile1", "BoosterTile2", "BoosterTile3" }.Select(n => Find(n).GetComponent<BoosterInfo>()).ToArray();
            Assert.Equal(new[] { "booster_1", "booster_5", "booster_15" }, tiles.Select(t => t.Product.Name));
            // The first tile is priced in credits and the third in dollars, each written as a
            // currency code followed by the amount.
            Assert.Equal("Cr 100", tiles[0].Price.text);
            Assert.Equal("USD 9.99", tiles[2].Price.text);
            // The cheapest tile starts out selected.
            Assert.True(tiles[0].BoosterState.isOn);
        }

        [Fact]
        public void ABoosterBoughtWithCreditsLowersTheMoneyAndRaisesTheBoosterCount()
        {
            StorePopup shop = OpenShop();
            int boosters = Me.Boosters;
            int credits = Me.Money["credits"];

            PurchaseInProgressPopup purchase = Buy("BoosterTile2");

            Assert.True(purchase.Completed.activeSelf);
            // Single also fails if more than one buy request went out; the order id names the
            // second tile's product.
            Assert.Equal("booster_5", (string)Sent("in.buyitem").Single().Json!["order"]!["id"]!);
            // booster_5 costs 450 credits, the same price the price list test reads, and grants 5
            // boosters. For example, a balance of 1000 drops to 550.
            Assert.Equal(credits - 450, Me.Money["credits"]);
            Assert.Equal(boosters + 5, Me.Boosters);
            // The client's budget must already match the server when the popup reports completion,
            // while the shop's counter label is polled because it updates later.
            Assert.Equal(credits - 450, User.GetMoneyBudget("credits"));
            Assert.True(RunUntil(() => shop.BoosterCount.text == (boosters + 5).ToString(), 5f));
        }

        [Fact]
        public void OpeningABoosterShowsItsCardsAndAddsThemToTheCollection()
        {
            OpenShop();
            int boosters = Me.Boosters;
            Player.Player.Click("OpenPackButton");
            Assert.True(RunUntil(() => ActiveScene == "BoosterOpenerScene" && Find("Pack") != null, 30f), "booster opener");
            // ToDictionary copies the counts before the pack is opened, so the old values survive
            // even if the stored PlayerCards changes afterwards.
            var owned = ((PlayerCards)SimpleSingleton<GlobalManager>.Instance.Requests["out.mycards"]).CountInCollection.ToDictionary(p => p.Key, p => p.Value);

            Player.Player.Click("Pack");
            var table = Object.FindObjectOfType<PackSceneController>();
            Assert.True(RunUntil(() => table.CardsAnchor.childCount > 0, 10f), "cards shown");

            Assert.Single(Sent("in.openbooster"));
            // The response lists the opened cards by name and may repeat a card, which is why the
            // loop below groups them.
            string[] cards = ((OpenPackResponse)SimpleSingleton<GlobalManager>.Instance.Requests["out.openbooster"]).OpenCards.ToArray();
            Assert.Equal(6, cards.Length);
            Assert.Equal(6, table.CardsAnchor.childCount);
            Assert.Equal(boosters - 1, Me.Boosters);
            Assert.Equal(boosters - 1, User.BoostersCount);
            var now = ((PlayerCards)SimpleSingleton<GlobalManager>.Instance.Requests["out.mycards"]).CountInCollection;
            // For each distinct card, the new count must equal the old count (0 if the card was
            // not owned) plus its copies in the pack. A card owned twice that appears twice must
            // now count 4.
            foreach (var card in cards.GroupBy(c => c))
            {
                Assert.Equal(owned.GetValueOrDefault(card.Key) + card.Count(), now[card.Key]);
            }

            Player.Player.Click("_claimButton");
            // Claiming removes the shown cards from the anchor.
            Assert.True(RunUntil(() => table.CardsAnchor.childCount == 0, 5f), "cards claimed");
        }

        [Fact]
        public void ARealMoneyPurchaseIsRefusedAndTheFailureShown()
        {
            OpenShop();
            int credits = Me.Money["credits"];

            PurchaseInProgressPopup purchase = Buy("BoosterTile3");

            Assert.True(purchase.Failed.activeSelf);
            // Real money goes to the store's billing (Google Play's, unavailable here), not to the server.
            Assert.Empty(Sent("in.buyitem"));
            Assert.Equal(credits, Me.Money["credits"]);
            // The full path picks this popup's close button.
            Player.Player.Click("Pop_Up_Purchase(Clone)/CloseButtonPanel/CloseButton");
            Assert.True(RunUntil(() => Object.FindObjectOfType<PurchaseInProgressPopup>() == null, 5f));
            // After closing, ActiveTransactions holds no transaction.
            Assert.Null(SimpleSingleton<Assets.Scripts.Steam.ActiveTransactions>.Instance.ActiveTransaction);
        }

        [Fact]
        public void ACreditsPurchaseTheServerCannotChargeFailsAndShowsTheServersMoney()
        {
            OpenShop();
            // Lowering the server's credits to 40 after the client loaded its state leaves the
            // client showing enough money for the 100-credit booster, while the server cannot
            // charge it.
            Server.State.Update(Me.Uid, a => a.Money["credits"] = 40);
            int boosters = User.BoostersCount;

            PurchaseInProgressPopup purchase = Buy("BoosterTile1");

            Assert.True(purchase.Failed.activeSelf);
            // After the failure the client holds the server's figure of 40, not its earlier
            // budget, and the booster count is unchanged.
            Assert.Equal(40, User.GetMoneyBudget("credits"));
            Assert.Equal(boosters, User.BoostersCount);
        }

        [Fact]
        public void TheBoosterOpenersQuestionMarkOpensTheRarityTip()
        {
            OpenShop();
            Player.Player.Click("OpenPackButton");
            Assert.True(RunUntil(() => ActiveScene == "BoosterOpenerScene" && Find("_questionMarkButton") != null, 30f));

            Player.Player.Click("_questionMarkButton");
            Assert.True(RunUntil(() => Object.FindObjectOfType<Assets.Scripts.UI.SceneContollers.Popups.RarityPopupRoot>() != null, 5f));
            // Escape closes the tip.
            Player.Player.Execute("key Escape");
            Assert.True(RunUntil(() => Object.FindObjectOfType<Assets.Scripts.UI.SceneContollers.Popups.RarityPopupRoot>() == null, 5f));
        }

        private void OpenSpecialCodes()
        {
            SignInAsGuest();
            Player.Player.Click("_optionsButton");
            Player.Player.Click("OptionsButton");
            // The promo code button appearing shows that the options panel is open.
            Assert.True(RunUntil(() => Find("CheckCodeButton") != null, 10f));
        }

        [Fact]
        public void APromoCodeIsRedeemedForItsRewards()
        {
            OpenSpecialCodes();
            int credits = User.GetMoneyBudget("credits");
            int boosters = User.BoostersCount;

            // The asserts below show that the server grants WELCOME100 as 100 credits and 1
            // booster.
            Player.Player.Execute("type _codes_codeInput WELCOME100");
            Player.Player.Click("CheckCodeButton");

            Assert.True(RunUntil(() => Object.FindObjectOfType<PrizesPopup>() != null, 10f), "prizes");
            Assert.Equal("WELCOME100", (string)Sent("in.usepromocode").Single().Json!["promocode"]!);
            Assert.Equal(credits + 100, User.GetMoneyBudget("credits"));
            Assert.Equal(boosters + 1, User.BoostersCount);
            Assert.Equal(credits + 100, Me.Money["credits"]);
            // The prizes popup shows each reward with its value, one after another as the player goes on.
            Assert.True(RunUntil(() => Prize("Credits") == "+100" || Next(), 20f), "the credits shown");
            Assert.True(RunUntil(() => Prize("Boosters") == "+1" || Next(), 20f), "the booster shown");
        }

        private static string Prize(string visual)
        {
            // The null-conditional returns null while that prize's element is missing, so the
            // comparison is false and the caller keeps polling.
            return Find("PrizesPopup(Clone)/" + visual + "/ValueTextPanel/ValueText")?.GetComponent<UnityEngine.UI.Text>().text;
        }

        private static bool Next()
        {
            // Always returns false so that it can follow || in a RunUntil condition: the click is
            // a side effect and the poll goes on.
            Player.Player.Click("PrizesPopup(Clone)/NextButtonPanel/NextButton");
            return false;
        }

        [Fact]
        public void AWrongPromoCodeIsRefused()
        {
            OpenSpecialCodes();
            int credits = User.GetMoneyBudget("credits");

            Player.Player.Execute("type _codes_codeInput NOSUCHCODE");
            Player.Player.Click("CheckCodeButton");

            Assert.True(RunUntil(() => Object.FindObjectOfType<IncorrectPromocodePopup>() != null, 10f), "refusal");
            Assert.Null(Object.FindObjectOfType<PrizesPopup>());
            // A refused code leaves the budget unchanged.
            Assert.Equal(credits, User.GetMoneyBudget("credits"));
        }

        [Fact]
        public void SigningInLoadsTheStoresPriceList()
        {
            SignInAsGuest();
            // The price list is requested during sign-in. The test waits first for the request and
            // then for a nonzero price, since the reply arrives later.
            Assert.True(RunUntil(() => Sent("in.pricelist").Count > 0, 10f));
            var prices = (PriceList)SimpleSingleton<GlobalManager>.Instance.Requests["out.pricelist"];
            Assert.True(RunUntil(() => prices.GetPrice("booster_5") != 0, 10f));
            Assert.Equal(450, prices.GetPrice("booster_5"));
            Assert.Equal(150, prices.GetPrice("raid_key_1"));
        }

        [Fact]
        public void AGrantedEmailBecomesTheAccountsEmail()
        {
            SignInAsGuest();
            // Calls the connection handler directly; no UI step is involved.
            UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.GrantEmail("pilot@mail.org");

            // The client's e-mail is polled, and the server's account is checked only after it.
            Assert.True(RunUntil(() => User.Email == "pilot@mail.org", 10f));
            Assert.Equal("pilot@mail.org", Me.Email);
        }
    }
}
