/*
 * Signs in through the client and reaches server content through its screens: a weekly offer, the
 * season finish popup, a mentor's referral code and a faction's base deck. Each test changes or
 * reads the server's account state directly, then checks that the client's clicks reached it and
 * that the client's cached replies agree. Me looks up the signed-in account on the server by the
 * uid in the client's userstate, so it is usable only after sign-in.
 */
using System.Text.Json.Nodes;
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Data.Referals;
using Assets.Scripts.Missions.NewMissions;
using Assets.Scripts.Popups;
using Assets.Scripts.UI.SceneContollers.DeckBuilder;
using GameServer;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>The jobs that the server stand-in's content makes reachable: weekly offers, the season's end, referral codes, base decks.</summary>
    public class ServerContentTests : ClientTest
    {
        /// <summary>The signed-in player's account on the server.</summary>
        private Account Me => Server.State.FindByUid(GlobalManager.Instance.GetRequest<UserState>().Uid)!;

        [Fact]
        public void AWeeklyOfferBoughtFromTheHomeScreenTakesItsCreditsAndGivesItsCard()
        {
            SignInAsGuest();
            Assert.True(RunUntil(() => Find("_openButton") != null, 10f), "the weekly offers button");
            // Credits and owned copies are read before the purchase, so the checks below work from
            // differences rather than fixed totals.
            int credits = Me.Money["credits"];
            int owned = Me.Cards["ter_barrage"];

            Player.Player.Click("_openButton");
            Player.Player.Click("_purchaseButton");
            Player.Player.Click("YesButton");

            Assert.True(RunUntil(() => Object.FindObjectOfType<PurchaseInProgressPopup>() is PurchaseInProgressPopup p && p.Completed.activeSelf, 10f), "purchase completed");
            // The offer costs 300 credits; the server and the client's cached budget must both
            // drop by that amount.
            Assert.Equal(credits - 300, Me.Money["credits"]);
            Assert.Equal(owned + 1, Me.Cards["ter_barrage"]);
            Assert.Equal(credits - 300, GlobalManager.Instance.GetRequest<UserState>().GetMoneyBudget("credits"));
            Assert.True(RunUntil(() => Find("_boughtButton") != null, 5f), "the offer shows as bought");
            Assert.False(Find("_purchaseButton").GetComponent<UnityEngine.UI.Button>().interactable, "the other offer costs more than is left");
        }

        [Fact]
        public void AnAccountOfAnEndedSeasonIsShownTheSeasonFinishPopupOnce()
        {
            StartServer();
            // The server starts first, so the season can be set one past the catalogue's current
            // season before any client connects.
            Server.State.Season = Server.Catalogue.CurrentSeason + 1;
            StartClient();
            Assert.True(RunUntil(() => Find("GuestLoginButton") != null), "sign-in screen");
            Player.Player.Click("GuestLoginButton");

            // The new missions popup of a first visit may come first; the season's end shows when no popup is open.
            Assert.True(RunUntil(() => Object.FindObjectOfType<NewMissionsListPopup>() != null || Object.FindObjectOfType<SeasonFinishPopup>() != null, 30f));
            // The missions popup may not be there, hence the null-conditional close.
            Object.FindObjectOfType<NewMissionsListPopup>()?.Close();
            Assert.True(RunUntil(() => Object.FindObjectOfType<SeasonFinishPopup>() != null, 30f), "season finish popup");
            Player.Player.Click("ChangeLogButton");
            Player.Player.Click("Pop_Up_ChangeLog(Clone)/CloseButton");
            // The change log opens from the season popup and closes on its own, leaving the season
            // popup open.
            Assert.Null(Find("Pop_Up_ChangeLog(Clone)"));
            Player.Player.Click("Pop_Up_SeasonFinish(Clone)/CloseButton");
            Assert.Null(Object.FindObjectOfType<SeasonFinishPopup>());
            // MaxSeason equals the server's season after the popup closes; the test takes this as
            // the season having been shown.
            Assert.Equal(Server.State.Season, SeasonFinishPopup.MaxSeason);
        }

        [Fact]
        public void AnotherAccountsReferralCodeMakesThisAccountItsTrainee()
        {
            SignInAsGuest();
            // The mentor is made directly in the server state after this client signs in, so only
            // the guest uses the client.
            Account mentor = Server.State.Create("anonymous", "mentor", "Mentor");
            Server.State.Update(mentor.Uid, a => a.ReferralStatus = "professionalstatus");
            Player.Player.Click("_optionsButton");
            Player.Player.Click("OptionsButton");

            // The code comes from the mentor's account and is typed into the code input field.
            Player.Player.Execute("type _codes_codeInput " + SocialReplies.ReferralCode(mentor));
            Player.Player.Click("CheckCodeButton");

            Assert.True(RunUntil(() => Object.FindObjectOfType<MentorshipConfirmedPopup>() != null, 10f), "mentorship confirmed");
            Assert.Equal("traineestatus", Me.ReferralStatus);
            Assert.Equal(mentor.Uid, Me.Mentor);
            // The mentor's referral status lists this account's name as its first trainee.
            Assert.Equal(Me.Name, (string?)SocialReplies.ReferralStatus(Server.State, mentor)["trainees"]![0]!["trainee_name"]);
            Player.Player.Click("OkButton");
            var status = (ReferalsInfoResponse)SimpleSingleton<GlobalManager>.Instance.Requests["referalstatus"];
            // The client's cached referral status turns into trainee info after the OK click,
            // carrying the mentor's name given at creation.
            Assert.True(RunUntil(() => status.ReferrralInfo is TraineeReferralInfo, 10f), "the trainee's status");
            Assert.Equal("Mentor", ((TraineeReferralInfo)status.ReferrralInfo).MentorName);
        }

        [Fact]
        public void ADeckMadeFromAFactionsBaseDeckIsSavedAsANewDeck()
        {
            SignInAsGuest();
            Assert.True(RunUntil(() => Find("MissionsListPopup(Clone)") != null, 10f));
            Player.Player.Click("MissionsListPopup(Clone)/CloseButton");
            Player.Player.Click("_decksButton");
            Assert.True(RunUntil(() => ActiveScene == "DeckBuilderScene" && DeckManager.HasInstance()), "deck builder");

            Player.Player.Click("CreateDeckButton");
            Player.Player.Click("BaseButton");
            Player.Player.Click("_selectHeroButton");
            // The name is read before BackButton, because the deck is only found on the server by
            // that name once the builder is left.
            string name = DeckManager.Instance.CurrentDeck.Name;
            Player.Player.Click("BackButton");

            // The deck counts as saved once a deck of that name exists on the server.
            Assert.True(RunUntil(() => Me.Decks.Any(d => d.Name == name), 10f), "saved on the server");
            DeckState saved = Me.Decks.Single(d => d.Name == name);
            // Single expects one default collection per hero; the saved deck must have as many
            // cards as that hero's base deck.
            JsonObject baseDeck = Server.Catalogue.DefaultCollections.OfType<JsonObject>().Single(d => (string?)d["hero"] == saved.Hero);
            Assert.Equal(baseDeck["cards"]!.AsArray().Count, saved.Cards.Count);
        }
    }
}
