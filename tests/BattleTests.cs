/*
 * Runs the whole client against the in-process game server's practice bot and checks three sides
 * of each step: the messages the client sent (Sent by message name), the client's board and
 * requests, and the server's own state (GameRoom and Server.State). The helpers stack up.
 * EnterMatch signs in and starts the search. StartPlaying keeps the start hand to reach the first
 * turn. WithAUnitOnTheBoard also deploys the marine. EndTurn waits out the bot's turn. Input goes
 * through clicks and drags by object, name or path, and every wait is a RunUntil with a time limit
 * whose message names the stage, so a timeout shows which step stalled.
 */
using Assets.Dependencies;
using Assets.Scripts.Engine;
using Assets.Scripts.Events;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Data.DailyQuests;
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
        /// mode selection's practice play sends with the selected deck).
        /// </summary>
        private GameManager EnterMatch()
        {
            SignInAsGuest();
            // The decks come from the request stored under "out.availablecollections", which fills
            // after sign-in, so the wait below must pass before AllDecks[0] is read.
            var decks = (AvailableDecks)SimpleSingleton<GlobalManager>.Instance.Requests["out.availablecollections"];
            Assert.True(RunUntil(() => decks.AllDecks.Count > 0, 10f), "decks");
            // The first deck's id is what the start hand and the card lookups in later tests
            // depend on.
            UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.SearchGameWithBot(decks.AllDecks[0].Id);
            Assert.True(RunUntil(() => ActiveScene == "GameScene", 30f), "game scene");
            // The manager is returned only after "in.ready" has gone out, so callers get the
            // scene's GameManager once the client has declared itself ready.
            Assert.True(RunUntil(() => Sent("in.ready").Count > 0, 30f), "ready sent");
            return NoSingleton<GameManager>.Instance;
        }

        private static List<GameCompositeCard> StartHand(GameManager game)
        {
            // GetComponentsInChildren also finds cards nested deeper, so only direct children of
            // the start-hand object are kept.
            return game.StartHandGameObject.GetComponentsInChildren<GameCompositeCard>().Where(c => c.transform.parent == game.StartHandGameObject.transform).ToList();
        }

        /// <summary>The player's hand as the board shows it.</summary>
        private static List<GameCompositeCard> Hand(GameManager game)
        {
            Transform hand = game.BoardGameObject.PlayerHand.transform;
            // Besides keeping direct children only, inactive cards under the hand are left out, so
            // the count matches the cards the board shows.
            return hand.GetComponentsInChildren<GameCompositeCard>().Where(c => c.transform.parent == hand && c.gameObject.activeSelf).ToList();
        }

        /// <summary>A click on a board object, as the player's click does on an object with no UI control.</summary>
        private static void ClickOn(GameObject target)
        {
            Input.PointAt(target);
            Input.Press(KeyCode.Mouse0, true);
            // DontRequireReceiver lets the click go to objects with no OnMouseDown or OnMouseUp
            // method without an error. The engine step between down and up lets each be handled in
            // its own frame.
            target.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
            EngineLoop.Step();
            target.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
            EngineLoop.Step();
            // The pointer is cleared so that later hover checks do not still see the target.
            Input.PointAt(null);
        }

        /// <summary>Starts playing and deploys the marine of the first hand.</summary>
        private GameManager WithAUnitOnTheBoard()
        {
            GameManager game = StartPlaying();
            DragOnto(InHand(game, "ter_marine").Card.gameObject, game.BoardGameObject.PlayerHeroPanel.Field);
            // The wait needs exactly one unit and no TemporaryDeploy flag on it. A unit still
            // flagged that way is not yet the settled board unit.
            Assert.True(RunUntil(() => game.UnitsList[game.PlayerIndex].Count == 1 && !game.UnitsList[game.PlayerIndex][0].Unit.TemporaryDeploy, 10f), "unit on the board");
            return game;
        }

        private static GameCompositeCard InHand(GameManager game, string cardId)
        {
            // First throws when no card with that id is in the hand, so a test fails here if the
            // deal does not include the card.
            return Hand(game).First(c => c.Card.Card.StringId == cardId);
        }

        /// <summary>Ends the turn and waits for the player's next one (the bot passes).</summary>
        private void EndTurn(GameManager game)
        {
            // The player's next turn is two steps after the current one (the player's end, then
            // the bot's pass). For example, step 1 gives 3. The button must also be interactable
            // again, so that a following click is not lost.
            int step = game.BoardState.StepNumber;
            Player.Player.Click("EndTurnButton");
            Assert.True(RunUntil(() => game.BoardState.StepNumber == step + 2 && game.CurrentPlayerIndex == game.PlayerIndex && game.EndTurnButton.interactable, 10f), "the player's next turn");
        }

        private GameRoom Room
        {
            // The room is looked up anew on each read by the client's last room id, so after a
            // rejoin it gives the room as the server has it then.
            get { return GameRoom.Find(UnitySingleton<MainMenuManager>.Instance.LastRoomId); }
        }

        /// <summary>Enters the match and keeps the start hand; ends on the player's first turn.</summary>
        private GameManager StartPlaying()
        {
            GameManager game = EnterMatch();
            Assert.True(RunUntil(() => StartHand(game).Count == GameRoom.StartHand, 30f), "start hand");
            Player.Player.Click("SelectHandButton");
            // One more card than the start hand: the kept start cards plus the first turn's draw.
            Assert.True(RunUntil(() => game.IsStarted && !game.StartHandGameObject.activeSelf && game.CurrentPlayerIndex == game.PlayerIndex && Hand(game).Count == GameRoom.StartHand + 1, 30f), "first turn");
            return game;
        }

        [Fact]
        public void PracticeSearchEntersTheMatchAndShowsTheStartHand()
        {
            GameManager game = EnterMatch();
            Assert.True(RunUntil(() => game.StartHandGameObject.activeSelf && StartHand(game).Count == GameRoom.StartHand, 30f), "start hand");
        }

        [Fact]
        public void MulliganReplacesTheChosenStartCard()
        {
            GameManager game = EnterMatch();
            Assert.True(RunUntil(() => StartHand(game).Count == GameRoom.StartHand, 30f), "start hand");
            // The card's id is kept before the click so that its absence from the hand can be
            // checked once the match has started.
            string first = StartHand(game)[0].Id;

            ClickOn(StartHand(game)[0].Card.gameObject);
            Player.Player.Click("SelectHandButton");

            Assert.True(RunUntil(() => Sent("in.changemycardsandstart").Count == 1, 10f));
            // The check is a substring match on the message text, so it relies on the exact JSON
            // layout: the index 0 of the clicked card with no spaces.
            Assert.Contains("\"cards\":[0]", Sent("in.changemycardsandstart")[0].Text);
            Assert.True(RunUntil(() => game.IsStarted && !game.StartHandGameObject.activeSelf, 30f), "match started");
            // The hand still has start hand + 1 cards, so the chosen card was replaced, not
            // dropped.
            Assert.True(RunUntil(() => Hand(game).Count == GameRoom.StartHand + 1 && Hand(game).All(c => c.Id != first), 10f), "the replaced card left the hand");
        }
    
        [Fact]
        public void DraggingAUnitCardOntoTheFieldDeploysIt()
        {
            GameManager game = StartPlaying();
            GameCompositeCard marine = InHand(game, "ter_marine");

            DragOnto(marine.Card.gameObject, game.BoardGameObject.PlayerHeroPanel.Field);

            Assert.True(RunUntil(() => Sent("in.putcard").Count == 1, 10f), "putcard sent");
            // The putcard message names the dragged card by its id.
            Assert.Contains("\"card\":\"" + marine.Id + "\"", Sent("in.putcard")[0].Text);
            Assert.True(RunUntil(() => game.UnitsList[game.PlayerIndex].Count == 1 && !game.UnitsList[game.PlayerIndex][0].Unit.TemporaryDeploy, 10f), "unit on the board");
            Assert.Equal(marine.Id, game.UnitsList[game.PlayerIndex][0].Id);
            // The server's room also holds a single unit for the player, not just the client's
            // board.
            Assert.Single(Room.Player.Units);
            Assert.True(RunUntil(() => Hand(game).All(c => c.Id != marine.Id), 10f), "the card left the hand");
        }
    
        [Fact]
        public void EndTurnPassesToTheBotAndTheNextTurnDrawsACard()
        {
            GameManager game = StartPlaying();

            Player.Player.Click("EndTurnButton");

            Assert.True(RunUntil(() => Sent("in.nextstep").Count == 1, 10f), "nextstep sent");
            // Step 3 is the player's second turn (1 player, 2 bot, 3 player). By then the hand has
            // grown by two draws over the start hand, and the mana shown is 2.
            Assert.True(RunUntil(() => game.BoardState.StepNumber == 3 && game.CurrentPlayerIndex == game.PlayerIndex && Hand(game).Count == GameRoom.StartHand + 2, 10f), "the player's next turn");
            Assert.Equal(2, game.OurHero.CurrentMana);
        }

        [Fact]
        public void AUnitAttacksTheEnemyHero()
        {
            GameManager game = StartPlaying();
            DragOnto(InHand(game, "ter_marine").Card.gameObject, game.BoardGameObject.PlayerHeroPanel.Field);
            Assert.True(RunUntil(() => game.UnitsList[game.PlayerIndex].Count == 1 && !game.UnitsList[game.PlayerIndex][0].Unit.TemporaryDeploy, 10f), "unit on the board");
            Player.Player.Click("EndTurnButton");
            // The drag is only made once the "variants" request lists some actions, so the client
            // knows which attacks are allowed.
            Assert.True(RunUntil(() => game.BoardState.StepNumber == 3 && ((Variants)SimpleSingleton<GlobalManager>.Instance.Requests["variants"]).Actions.Count > 0, 10f), "the unit can attack");

            GameUnit unit = game.UnitsList[game.PlayerIndex][0].Unit;
            DragOnto(unit.gameObject, game.BoardGameObject.EnemyHeroPanel.Hero.gameObject);

            Assert.True(RunUntil(() => Sent("in.makeaction").Count == 1, 10f), "makeaction sent");
            // "hero1" is the enemy commander's id in the message.
            Assert.Contains("\"_to\":\"hero1\"", Sent("in.makeaction")[0].Text);
            // Heroes[1 - PlayerIndex] is the opponent on a two-player board: index 0 gives 1 and 1
            // gives 0. The marine's hit takes 1 from the starting health, on the client's board
            // and on the server's bot alike.
            Assert.True(RunUntil(() => game.BoardState.Heroes[1 - game.PlayerIndex].Health == GameRoom.HeroHealth - 1, 10f), "the enemy hero took the damage");
            Assert.Equal(GameRoom.HeroHealth - 1, Room.Bot.Health);
            // The attack's history entry shows the commander's health after it and the damage it took.
            Assert.True(RunUntil(() => Assets.Scripts.Game.History.HistoryVisualizer.Instance.HistoryButtonCount == 2, 10f), "history entry");
            Player.Player.Click("HistoryButton(Clone)[2]");
            Assert.Equal((GameRoom.HeroHealth - 1).ToString(), Object.FindObjectOfType<Assets.Scripts.Game.History.HistoryHeroUnit>().Health.text);
            // The boom effect's text shows the 1 damage dealt.
            Assert.Equal("1", Object.FindObjectOfType<BoomEffect>().BoomEffText.text);
        }
    
        [Fact]
        public void ThePlayersDragOfTheUnitOnTheBoardAttacks()
        {
            GameManager game = WithAUnitOnTheBoard();
            Player.Player.Click("EndTurnButton");
            Assert.True(RunUntil(() => game.BoardState.StepNumber == 3 && ((Variants)SimpleSingleton<GlobalManager>.Instance.Requests["variants"]).Actions.Count > 0, 10f), "the unit can attack");
            // The board card shows its unit once, as the unit variant that holds the unit's data.
            Assert.Null(Find("PlayerHeroPanel/FieldPanel/Field/CardPrefab(Clone)/UnitPanel/Unit"));

            // The drag starts at the friendly-unit variant, the one the assertion above leaves as
            // the board card's only unit view.
            Player.Player.Drag("PlayerHeroPanel/FieldPanel/Field/CardPrefab(Clone)/FriendlyUnitPanel/FriendlyUnit", "EnemyHeroPanel/HeroPanel/Hero");

            Assert.True(RunUntil(() => Sent("in.makeaction").Count == 1, 10f), "makeaction sent");
            Assert.Contains("\"_to\":\"hero1\"", Sent("in.makeaction")[0].Text);
        }

        [Fact]
        public void SurrenderFromTheOptionsEndsTheMatchWithADefeat()
        {
            GameManager game = StartPlaying();
            // The queue's length is taken before the match, so Skip keeps only the events this
            // match adds, and Single then needs exactly one match_end_client among them.
            int queued = Infinario.Infinario.GetInstance().QueuedEvents.Count;

            Player.Player.Click("_optionsButton");
            Player.Player.Click("SurrenderButton");
            // The surrender takes three clicks: the options button, the surrender button, and then
            // its confirmation.
            Player.Player.Click("SurrenderExdendedNode");

            Assert.True(RunUntil(() => Sent("in.surrender").Count == 1, 10f), "surrender sent");
            Assert.True(RunUntil(() => Object.FindObjectOfType<Assets.Scripts.Popups.PrizesPopup>() != null, 20f), "prizes popup");
            Assert.Equal("loser", ((Result)SimpleSingleton<GlobalManager>.Instance.Requests["result"]).Res);
            // The server has closed the room: the account no longer has an opened room.
            Assert.Null(Server.State.FindByUid(UnitySingleton<MainMenuManager>.Instance.LastUserId).OpenedRoom);
            // The match's statistics reach the analytics.
            Infinario.QueuedEvent end = Infinario.Infinario.GetInstance().QueuedEvents.Skip(queued).Single(e => e.Type == "match_end_client");
            // The deck's average rarity: the first deck's cards are two each of qualities 2, 3, 4, 2, 3 and 2.
            Assert.Equal(16f / 6, (float)end.Properties["average_rarity"]);
        }

        [Fact]
        public void WinningShowsTheVictoryAndTheCreditsReward()
        {
            GameManager game = StartPlaying();
            DragOnto(InHand(game, "ter_marine").Card.gameObject, game.BoardGameObject.PlayerHeroPanel.Field);
            Assert.True(RunUntil(() => game.UnitsList[game.PlayerIndex].Count == 1 && !game.UnitsList[game.PlayerIndex][0].Unit.TemporaryDeploy, 10f), "unit on the board");
            Player.Player.Click("EndTurnButton");
            Assert.True(RunUntil(() => game.BoardState.StepNumber == 3 && ((Variants)SimpleSingleton<GlobalManager>.Instance.Requests["variants"]).Actions.Count > 0, 10f), "the unit can attack");
            // The bot's health is set on the server to 1, so the marine's 1-damage attack ends the
            // match with a win. The credits are read before the win for the sum below.
            Room.Bot.Health = 1;
            int credits = Server.State.FindByUid(UnitySingleton<MainMenuManager>.Instance.LastUserId).Money["credits"];
            // The quest that "change quest" brings counts wins with a Terran commander, as the first deck's is.
            Server.State.Update(UnitySingleton<MainMenuManager>.Instance.LastUserId, a => a.Quests.Add(new QuestState { Uid = "terran", QuestId = "quest_play_terran" }));

            // This attack wins the match.
            DragOnto(game.UnitsList[game.PlayerIndex][0].Unit.gameObject, game.BoardGameObject.EnemyHeroPanel.Hero.gameObject);

            Assert.True(RunUntil(() => Object.FindObjectOfType<Assets.Scripts.Popups.PrizesPopup>() != null, 20f), "prizes popup");
            GameObject popup = Object.FindObjectOfType<Assets.Scripts.Popups.PrizesPopup>().gameObject;
            // The popup can appear before its Victory part is switched on, so that part is awaited
            // on its own.
            Assert.True(RunUntil(() => popup.transform.Find("Victory").gameObject.activeSelf, 5f), "victory shown");
            Assert.Equal("winner", ((Result)SimpleSingleton<GlobalManager>.Instance.Requests["result"]).Res);
            // The first win also reaches the first_victory achievement, whose reward the client is paid with it.
            int total = credits + GameRoom.WinCredits + (int)Server.Catalogue.Achievements.Single(a => (string)a["uid"] == "first_victory")["reward"];
            Assert.Equal(total, Server.State.FindByUid(UnitySingleton<MainMenuManager>.Instance.LastUserId).Money["credits"]);
            // The server side is checked at once, while the client's userstate is awaited until it
            // reaches the same total.
            Assert.True(RunUntil(() => ((UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"]).GetMoneyBudget(UserState.CREDITS_KEY) == total, 5f), "achievement paid");
            // The winning attack's damage counts for the damage quest.
            Assert.Equal(1, Server.State.FindByUid(UnitySingleton<MainMenuManager>.Instance.LastUserId).Quests.Single(q => q.QuestId == "quest_deal_damage").Progress);
            // The win was the one the raid asks for before it opens.
            Assert.True(RunUntil(() => SimpleSingleton<AvailableModes>.Instance.IsUnlocked("raid"), 5f), "raid unlocked");
            // The added "terran" quest counts this win once.
            Assert.Equal(1, Server.State.FindByUid(UnitySingleton<MainMenuManager>.Instance.LastUserId).Quests.Single(q => q.Uid == "terran").Progress);
        }
    
        [Fact]
        public void AQuestThatTheMatchsDeploysFinishIsCompletedAndPaysItsReward()
        {
            // The unit is deployed before the quest's progress is set. The match's deploy
            // therefore still has to be counted when the match ends.
            WithAUnitOnTheBoard();
            var quests = (AllQuests)SimpleSingleton<GlobalManager>.Instance.Requests["out.dailyquests"];
            Quest quest = quests.DailyQuests.Single(q => q.Uniquestringid == "quest_play_units");
            // The server's progress is set one short of the target. For example, a target of 3 is
            // set to 2, and the match's single deploy brings it to 3.
            Server.State.Update(UnitySingleton<MainMenuManager>.Instance.LastUserId, a => a.Quests.Single(q => q.Uid == quest.Uid).Progress = quest.Target - 1);
            // The balance is taken from the client's userstate before the match ends, since the
            // reward is awaited there.
            int credits = ((UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"]).GetMoneyBudget(UserState.CREDITS_KEY);

            Player.Player.Click("_optionsButton");
            Player.Player.Click("SurrenderButton");
            Player.Player.Click("SurrenderExdendedNode");

            Assert.True(RunUntil(() => Sent("in.completequest").Count == 1, 10f), "quest completed");
            // The completion message carries the quest's uid in its JSON.
            Assert.Equal(quest.Uid, (string)Sent("in.completequest").Single().Json["uid"]);
            Assert.True(RunUntil(() => ((UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"]).GetMoneyBudget(UserState.CREDITS_KEY) == credits + quest.Reward, 10f), "reward paid");
        }

        [Fact]
        public void AScoutLetsThePlayerChooseTheCardItDraws()
        {
            GameManager game = StartPlaying();
            DragOnto(InHand(game, "neu_scout").Card.gameObject, game.BoardGameObject.PlayerHeroPanel.Field);
            // The scout's choice reuses the start-hand object and shows three cards. The middle
            // one, index 1, is picked.
            Assert.True(RunUntil(() => game.StartHandGameObject.activeSelf && StartHand(game).Count == 3, 10f), "the choice is shown");
            GameCompositeCard chosen = StartHand(game)[1];

            ClickOn(chosen.Card.gameObject);

            Assert.True(RunUntil(() => Sent("in.select").Count == 1, 10f), "select sent");
            // The select message lists the clicked card's id as its only object id.
            Assert.Contains("\"object_ids\":[\"" + chosen.Id + "\"]", Sent("in.select")[0].Text);
            Assert.True(RunUntil(() => !game.StartHandGameObject.activeSelf && Hand(game).Any(c => c.Id == chosen.Id), 10f), "the chosen card is in the hand");
        }

        [Fact]
        public void TheHeroModuleAimedAtTheEnemyHeroHitsIt()
        {
            GameManager game = StartPlaying();
            // The module is used on the player's second turn, after one full round.
            EndTurn(game);
            GameAbility module = game.BoardGameObject.PlayerHeroPanel.Ability[0];

            DragOnto(module.gameObject, game.BoardGameObject.EnemyHeroPanel.Hero.gameObject);

            Assert.True(RunUntil(() => Sent("in.makeaction").Count == 1, 10f), "makeaction sent");
            // The substring fixes the order of the fields: the module skill0 as the source, then
            // the enemy hero.
            Assert.Contains("\"_from\":\"skill0\",\"_to\":\"hero1\"", Sent("in.makeaction")[0].Text);
            // The module takes 2 from the enemy hero's starting health.
            Assert.True(RunUntil(() => game.BoardState.Heroes[1 - game.PlayerIndex].Health == GameRoom.HeroHealth - 2, 10f), "the enemy hero took the damage");
        }

        [Fact]
        public void APhraseFromTheCommandersMenuIsSentAndAnswered()
        {
            GameManager game = StartPlaying();

            Player.Player.Click("PlayerEmoteController");
            // A click on the emote controller opens the phrase menu at once, with no wait.
            Assert.True(game.PlayerEmoteController.ChoicesActive, "the phrase menu is open");
            Player.Player.Click("greetings");

            Assert.True(RunUntil(() => Sent("in.heromessage").Count == 1, 10f), "heromessage sent");
            Assert.Contains("\"message_id\":\"greetings\"", Sent("in.heromessage")[0].Text);
            // Choosing a phrase closes the menu again.
            Assert.False(game.PlayerEmoteController.ChoicesActive);
            // The bot's answer appears in the enemy's bubble with the expected text.
            Assert.True(RunUntil(() => game.EnemyEmoteController.Bubble.gameObject.activeSelf && game.EnemyEmoteController.Bubble.Text.text == "Greetings, commander.", 10f), "the bot's answer is shown");
        }
    
        [Fact]
        public void APlayedCardGoesToTheHistoryWhoseButtonShowsIt()
        {
            GameManager game = WithAUnitOnTheBoard();
            var history = Assets.Scripts.Game.History.HistoryVisualizer.Instance;
            Assert.True(RunUntil(() => history.HistoryButtonCount == 1, 10f), "history entry");
            // The first active button is the only entry so far, the marine's putcard.
            var button = history.GetComponentsInChildren<Assets.Scripts.Game.History.HistoryButton>().First(b => b.gameObject.activeSelf);
            Assert.Equal("log.putcard", button.Action.Type);

            Player.Player.Click("HistoryButton(Clone)");

            Assert.True(history.HistoryElement.FadeObject.activeSelf, "the history view is open over the board");
            Assert.True(history.HistoryElement.Parent.transform.childCount > 0, "it shows the played card");
            // A click on the field closes the history view.
            ClickOn(game.BoardGameObject.PlayerHeroPanel.Field);
            Assert.False(history.HistoryElement.FadeObject.activeSelf, "a click closes it");
        }

        [Fact]
        public void ALongTouchOnAUnitShowsItsCardEnlarged()
        {
            GameManager game = WithAUnitOnTheBoard();
            GameUnit unit = game.UnitsList[game.PlayerIndex][0].Unit;
            // The game runs for three seconds before the touch starts.
            EngineLoop.RunFor(3f);

            Input.PointAt(unit.gameObject);
            // The button stays held until the Release below, so the two seconds count as one long
            // touch.
            Input.Press(KeyCode.Mouse0, false);
            EngineLoop.RunFor(2f);

            GameCardPreview preview = game.GamePreviewManager.GameCardPreview;
            Assert.True(preview.gameObject.activeInHierarchy, "preview shown");
            Assert.Equal("ter_marine", preview.Card.StringId);
            Input.Release(KeyCode.Mouse0);
            Input.PointAt(null);
            // After the release and the pointer's exit, one second is enough for the preview to
            // hide.
            EngineLoop.RunFor(1f);
            Assert.False(preview.gameObject.activeInHierarchy, "preview hidden");
        }
    
        [Fact]
        public void ADroppedGameSocketReconnectsToTheSameMatch()
        {
            GameManager game = WithAUnitOnTheBoard();
            string unitId = game.UnitsList[game.PlayerIndex][0].Id;

            // Wait blocks until the server's room has dropped the game socket. The reconnect is
            // then left to the client.
            Room.DropAsync().Wait();

            // Two room authorizations are expected: the first from entering the match, the second
            // from the reconnect. A new GameManager shows that the scene was built again.
            Assert.True(RunUntil(() => Sent("in.roomauthorization").Count == 2 && NoSingleton<GameManager>.HasInstance() && NoSingleton<GameManager>.Instance != game, 30f), "authorized again");
            GameManager again = NoSingleton<GameManager>.Instance;
            // Both sides' unit lists must be back, with the player's single unit, before the id is
            // compared.
            Assert.True(RunUntil(() => again.IsStarted && again.UnitsList.Count == 2 && again.UnitsList[again.PlayerIndex].Count == 1, 30f), "the board is back");
            Assert.Equal(unitId, again.UnitsList[again.PlayerIndex][0].Id);
            Assert.Equal("GameScene", ActiveScene);
        }
    
        [Fact]
        public void AFinishedMatchIsReplayedFromItsRecording()
        {
            GameManager game = WithAUnitOnTheBoard();
            string unitId = game.UnitsList[game.PlayerIndex][0].Id;
            Player.Player.Click("_optionsButton");
            Player.Player.Click("SurrenderButton");
            Player.Player.Click("SurrenderExdendedNode");
            // The surrender ends the match, so a recording exists once the home scene is reached.
            Assert.True(RunUntil(() => Object.FindObjectOfType<Assets.Scripts.Popups.PrizesPopup>() != null, 20f), "result");
            // Leaving the finished match goes to the mode selection scene; the home screen stands in for it.
            UnitySingleton<Assets.Scripts.Engine.Scenes.SceneLoader>.Instance.GoToNextScene("HomeScene");
            // The replay controller must hold exactly this one recorded match.
            Assert.True(RunUntil(() => ActiveScene == "HomeScene" && UnitySingleton<ReplayController>.Instance.Games.Count == 1, 20f), "the match is recorded");

            // What the replays list's button does (a developer IMGUI window that draws nothing here).
            UnitySingleton<ReplayController>.Instance.SelectedReplay = UnitySingleton<ReplayController>.Instance.Games.Keys.First();
            UnitySingleton<Assets.Scripts.Engine.Scenes.SceneLoader>.Instance.GoToNextScene("GameScene");

            // The new manager must be a replay game, not the match that was left.
            Assert.True(RunUntil(() => NoSingleton<GameManager>.HasInstance() && NoSingleton<GameManager>.Instance != game && NoSingleton<GameManager>.Instance.IsReplayGame, 30f), "replay scene");
            GameManager replay = NoSingleton<GameManager>.Instance;
            // The replayed board must show the same deployed unit by id. That can take longer than
            // a live match, so the limit is 60 seconds.
            Assert.True(RunUntil(() => replay.UnitsList.Count == 2 && replay.UnitsList[replay.PlayerIndex].Any(u => u.Id == unitId), 60f), "the deployed unit is replayed");
            // A replay takes no player actions.
            Assert.False(replay.ConnectionHandler.InteractionEnabled());
        }
    
        [Fact]
        public void TheSimulatorOptionPlaysTheGameSceneOffline()
        {
            // The simulator flag is static, so the finally block turns it off again for the tests
            // that follow, even when an assertion fails.
            Player.Content.Simulator = true;
            try
            {
                SignInAsGuest();
                var decks = (AvailableDecks)SimpleSingleton<GlobalManager>.Instance.Requests["out.availablecollections"];
                Assert.True(RunUntil(() => decks.AllDecks.Count > 0, 10f), "decks");
                UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.SearchGameWithBot(decks.AllDecks[0].Id);
                Assert.True(RunUntil(() => ActiveScene == "GameScene" && NoSingleton<GameManager>.HasInstance(), 30f), "game scene");
                GameManager game = NoSingleton<GameManager>.Instance;
                Assert.True(game.IsSimulator);
                // The simulator deals a hand of 5. Ending the turn draws a sixth card with no
                // server in between.
                Assert.True(RunUntil(() => Hand(game).Count == 5, 10f), "the simulator's hand");

                Player.Player.Click("EndTurnButton");

                Assert.True(RunUntil(() => Hand(game).Count == 6, 10f), "a card drawn");
                // No room authorization was sent: the game scene ran without joining a server
                // room.
                Assert.Empty(Sent("in.roomauthorization"));
            }
            finally
            {
                Player.Content.Simulator = false;
            }
        }
    
        [Fact]
        public void FieldRepairAimedAtADamagedUnitHealsIt()
        {
            GameManager game = WithAUnitOnTheBoard();
            EndTurn(game);
            // The server's unit is damaged down to 1 health before the card is played.
            Room.Player.Units[0].Health = 1;
            GameUnit unit = game.UnitsList[game.PlayerIndex][0].Unit;

            DragOnto(InHand(game, "neu_repair").Card.gameObject, game.BoardGameObject.PlayerHeroPanel.Field);
            // Clicking the unit after the drag picks it as the repair's target.
            ClickOn(unit.gameObject);

            // Two putcard messages are expected: the marine's and the repair's.
            Assert.True(RunUntil(() => Sent("in.putcard").Count == 2, 10f), "putcard sent");
            Assert.True(RunUntil(() => Assets.Scripts.Game.History.HistoryVisualizer.Instance.HistoryButtonCount == 2, 10f), "history entry");
            // The client's unit reaches the maximum health held by the server.
            Assert.True(RunUntil(() => unit.Hp == Room.Player.Units[0].MaxHealth, 10f), "the unit healed");
            // The card's history entry shows the healed unit as its target.
            Player.Player.Click("HistoryButton(Clone)[2]");
            Assert.Equal(2, Assets.Scripts.Game.History.HistoryVisualizer.Instance.HistoryElement.Parent.GetComponentsInChildren<Assets.Scripts.Prefabs.HistoryCard>().Length);
        }

        [Fact]
        public void ATacticOnTheFieldAimsAtItsTargetsAndIsCastAtTheOneClicked()
        {
            GameManager game = StartPlaying();
            EndTurn(game);
            // Two full rounds bring the player's third turn, when the barrage is in the hand.
            EndTurn(game);
            GameCompositeCard barrage = InHand(game, "ter_barrage");

            DragOnto(barrage.Card.gameObject, game.BoardGameObject.PlayerHeroPanel.Field);

            // Dropping the tactic on the field starts the aim, and the enemy hero is among its
            // targets.
            Assert.Contains("hero1", game.BattlecryTargetList);
            Input.PointAt(game.BoardGameObject.EnemyHeroPanel.Hero.gameObject);
            EngineLoop.Step();
            // Two engine steps while pointing at the hero let the hover be handled. The aim is
            // then relayed as tactic or unit activity.
            EngineLoop.Step();
            Input.PointAt(null);
            Assert.Contains(Sent("in.tacticactivity"), m => m.Text.Contains("\"_from\":\"" + barrage.Id + "\""));
            Assert.True(RunUntil(() => Sent("in.tacticactivity").Concat(Sent("in.unitactivity")).Any(m => m.Text.Contains("\"_to\":\"hero1\"")), 10f), "the aim is sent to the opponent");

            // The commander's module is not a target of the card: nothing is sent, the aim goes on.
            ClickOn(game.BoardGameObject.PlayerHeroPanel.Ability[0].gameObject);
            // The target list is still set, so the aim continues after the click on the module.
            Assert.NotNull(game.BattlecryTargetList);
            ClickOn(game.BoardGameObject.EnemyHeroPanel.Hero.gameObject);

            Assert.True(RunUntil(() => Sent("in.putcard").Count == 1, 10f), "putcard sent");
            Assert.Contains("\"card\":\"" + barrage.Id + "\"", Sent("in.putcard")[0].Text);
            // The putcard message carries both the barrage and the clicked target.
            Assert.Contains("\"target\":\"hero1\"", Sent("in.putcard")[0].Text);
            // The barrage takes 3 from the enemy hero's starting health.
            Assert.True(RunUntil(() => game.BoardState.Heroes[1 - game.PlayerIndex].Health == GameRoom.HeroHealth - 3, 10f), "the enemy hero took the damage");
        }
    }
}
