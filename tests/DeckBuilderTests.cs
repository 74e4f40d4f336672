using Assets.Dependencies;
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.DeckBuilder;
using Assets.Scripts.UI.SceneContollers.DeckBuilder;
using GameServer;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The deck builder (issue 6): reached from the home screen's decks button.</summary>
    public class DeckBuilderTests : ClientTest
    {
        private Account Account
        {
            get { return Server.State.Accounts.Single(); }
        }

        private static AvailableDecks Decks
        {
            get { return (AvailableDecks)SimpleSingleton<GlobalManager>.Instance.Requests["out.availablecollections"]; }
        }

        private static UserState State
        {
            get { return (UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"]; }
        }

        private void OpenDeckBuilder()
        {
            SignInAsGuest();
            Player.Player.Click("_decksButton");
            Assert.True(RunUntil(() => ActiveScene == "DeckBuilderScene" && DeckManager.HasInstance()), "deck builder");
        }

        private static List<CompressedCard> Collection()
        {
            return ((AvailableCards)SimpleSingleton<GlobalManager>.Instance.Requests["out.availablecards"]).CardsList;
        }

        [Fact]
        public void DeckBuilderShowsTheDecksAndTheCollectionFromHome()
        {
            OpenDeckBuilder();

            Assert.Equal(DeckManager.DeckScreenStates.SelectDeck, DeckManager.Instance.CurrentState);
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<SelectDeckButton>(), b => b.Deck != null && b.Deck.Name == Account.Decks[0].Name);
            Assert.Equal(Account.Cards.Count, Collection().Count(c => c.CountInUserCollection > 0));
        }

        [Fact]
        public void CraftingAndDisenchantingChangeScrapAndCollectionOnBothSides()
        {
            OpenDeckBuilder();
            Player.Player.Click("FusionButtonToggle");
            Assert.Equal(DeckManager.DeckScreenStates.Dispersion, DeckManager.Instance.CurrentState);
            CompressedCard card = Collection().First(c => c.CountInUserCollection > 0);
            int owned = card.CountInUserCollection;
            int scrap = Account.Money["scrap"];
            var utils = new DispersionUtils(GlobalRoot.Instance.EventsManager);

            RunCoroutine(utils.CreateCoroutine(card, c => Nothing()));
            Assert.True(RunUntil(() => Account.Cards[card.StringId] == owned + 1), "crafted on the server");
            Assert.Equal(scrap - card.CreateCost, Account.Money["scrap"]);
            Assert.Equal(owned + 1, card.CountInUserCollection);
            Assert.Equal(scrap - card.CreateCost, State.GetMoneyBudget("scrap"));

            RunCoroutine(utils.DisperseCoroutine(card, c => Nothing()));
            Assert.True(RunUntil(() => Account.Cards[card.StringId] == owned), "disenchanted on the server");
            Assert.Equal(scrap - card.CreateCost + card.DisenchantCost, Account.Money["scrap"]);
            Assert.Equal(owned, card.CountInUserCollection);
        }

        private static System.Collections.IEnumerator Nothing()
        {
            yield break;
        }

        private static void RunCoroutine(System.Collections.IEnumerator routine)
        {
            while (routine.MoveNext())
            {
                System.Collections.IEnumerator inner = routine.Current as System.Collections.IEnumerator;
                while (inner != null && inner.MoveNext())
                {
                }
            }
        }
    }
}
