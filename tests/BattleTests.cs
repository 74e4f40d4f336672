using Assets.Dependencies;
using Assets.Scripts.Engine;
using Assets.Scripts.Events;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.UI.Core.ButtonCommands;
using GameServer;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>Battles: a practice match against the server stand-in's bot, from the search to the result.</summary>
    public class BattleTests : ClientTest
    {
        /// <summary>
        /// Signs in and sends the practice search against a bot with the player's first deck (the request that the
        /// mode selection's practice play sends with the selected deck; the mode selection scene is issue 9's).
        /// </summary>
        private GameManager EnterMatch()
        {
            SignInAsGuest();
            var decks = (AvailableDecks)SimpleSingleton<GlobalManager>.Instance.Requests["out.availablecollections"];
            Assert.True(RunUntil(() => decks.AllDecks.Count > 0, 10f), "decks");
            UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.SearchGameWithBot(decks.AllDecks[0].Id);
            Assert.True(RunUntil(() => ActiveScene == "GameScene", 30f), "game scene");
            Assert.True(RunUntil(() => Sent("in.ready").Count > 0, 30f), "ready sent");
            return NoSingleton<GameManager>.Instance;
        }

        private static List<GameCompositeCard> StartHand(GameManager game)
        {
            return game.StartHandGameObject.GetComponentsInChildren<GameCompositeCard>().Where(c => c.transform.parent == game.StartHandGameObject.transform).ToList();
        }

        [Fact]
        public void PracticeSearchEntersTheMatchAndShowsTheStartHand()
        {
            GameManager game = EnterMatch();
            Assert.True(RunUntil(() => game.StartHandGameObject.activeSelf && StartHand(game).Count == GameRoom.StartHand, 30f), "start hand");
        }
    }
}
