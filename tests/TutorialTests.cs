/*
 * Drives the client end to end against a test server to check the tutorials: the first three
 * tutorial battles, the deck-building and crafting scenarios, skipping, postponing, and what the
 * server records. Each test either signs in a new guest whose tutorials are all pending, or signs
 * in with all of them done and then reopens chosen ones. Reopening clears their Completed flag in
 * the server state, and the client learns of it through a pushed user state or a restart and new
 * sign-in. The _uid field is set at sign-in and keys every later server read and update. Progress
 * is checked by polling with RunUntil for popup or commissar text keys, the active scene, and
 * whether the TutorialsController holds a current scenario, and by reading the messages the client
 * sent.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Tutorial;
using Assets.Scripts.Missions.NewMissions;
using GameServer;
using UnityEngine;
using System.Linq;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>The tutorials: the battle tutorials' start, the deck-building and crafting tutorials, completion and skipping.</summary>
    public class TutorialTests : ClientTest
    {
        /// <summary>
        /// Uid of the first server account, set by OnHomeScreen or
        /// SignInAsANewPlayerOfTheTutorials; Reopen and Completed read it, so one of those must run
        /// first.
        /// </summary>
        private string _uid;

        /// <summary>Signs in with every tutorial done and closes the new missions popup of the first visit.</summary>
        private void OnHomeScreen()
        {
            SignInAsGuest();
            // Takes the first server account as this guest's account.
            _uid = Server.State.Accounts[0].Uid;
            // Waits up to 10 seconds for the popup, then closes it and steps a frame so the home
            // screen is ready for the test's own clicks.
            Assert.True(RunUntil(() => Object.FindObjectOfType<NewMissionsListPopup>() != null, 10f));
            Object.FindObjectOfType<NewMissionsListPopup>().Close();
            EngineLoop.Step();
        }

        /// <summary>The server reopens these tutorials and pushes the user state, as after a change on its side.</summary>
        private void Reopen(params string[] ids)
        {
            // Only the server-side account changes here; the client sees the change through the
            // push below.
            Server.State.Update(_uid, account =>
            {
                foreach (TutorialState tutorial in account.Tutorials)
                {
                    // A tutorial is reopened when its id is in ids; ids not on the account are
                    // ignored.
                    if (System.Array.IndexOf(ids, tutorial.Id) >= 0)
                    {
                        tutorial.Completed = false;
                    }
                }
            });
            // The user state is rebuilt from the updated account and pushed, so the client picks
            // up the reopened tutorials without signing in again.
            Account account2 = Server.State.FindByUid(_uid);
            Server.State.Push(_uid, Server.State.Read(s => LobbyReplies.UserState(s, account2)));
        }

        private bool Completed(string id)
        {
            // Find returns null for an id the account lacks, and reading Completed on it throws,
            // so the id must exist on the account.
            return Server.State.Read(s => s.FindByUid(_uid).Tutorials.Find(t => t.Id == id).Completed);
        }

        private static string PopupText()
        {
            // Returns null when there is no object named _text, so a poll can wait for a popup to
            // appear.
            GameObject text = Find("_text");
            return text == null ? null : text.GetComponent<UnityEngine.UI.Text>().text;
        }

        private static bool ScenarioRunning()
        {
            // Reads the private _currentScenario field of the TutorialsController singleton by
            // reflection; a non-null value means a tutorial scenario is running.
            return typeof(TutorialsController).GetField("_currentScenario", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .GetValue(SimpleSingleton<TutorialsController>.Instance) != null;
        }

        /// <summary>A click on an object of the scene with no UI control, as the player's click does.</summary>
        private static void ClickObject(GameObject target)
        {
            // The target is clicked through the test input rather than a UI button; two frames run
            // before the pointer is cleared, so it does not stay on the target for later steps.
            Input.PointAt(target);
            Input.Press(KeyCode.Mouse0, true);
            EngineLoop.Step();
            EngineLoop.Step();
            Input.PointAt(null);
        }

        /// <summary>Adds one more card of the grid (the commander's faction, then neutral) to the deck being edited.</summary>
        private static void AddOneCard()
        {
            // Searches the terran grid first, then the neutral grid, over 4 pages each (8 page
            // visits in all). It clicks every visible card until the deck count rises, and it
            // returns with the deck unchanged if no click adds a card.
            var deck = Assets.Scripts.UI.SceneContollers.DeckBuilder.DeckManager.Instance.CurrentDeck;
            // The count is taken before any click; any rise above it counts as success.
            int before = deck.Count();
            foreach (string faction in new[] { "terran", "neutral" })
            {
                Player.Player.Click(faction + "FactionToggle");
                for (int page = 0; page < 4; page++)
                {
                    // Keeps only active cards that sit directly under CardsField, which are the
                    // cards of the current page.
                    foreach (Assets.Scripts.Game.GameCompositeCard card in Object.FindObjectsOfType<Assets.Scripts.Game.GameCompositeCard>()
                        .Where(c => c.gameObject.activeInHierarchy && c.transform.parent == Find("CardsField").transform).ToList())
                    {
                        ClickObject(card.Card.gameObject);
                        if (deck.Count() > before)
                        {
                            return;
                        }
                    }
                    // Moves to the next page after every card on this one has been tried.
                    Player.Player.Click("_nextButton");
                }
            }
        }

        /// <summary>The commissar's text in the tutorial battle, or null while it is hidden.</summary>
        private static string CommissarText()
        {
            GameObject text = Find("CommissarText");
            return text == null ? null : text.GetComponent<UnityEngine.UI.Text>().text;
        }

        /// <summary>
        /// Plays a tutorial battle as its steps ask: "ok" on the commissar's first two messages, keep the start hand,
        /// play a card, end the turn, attack the enemy commander with the unit; the battle is won.
        /// </summary>
        private void PlayTutorialBattle(string id)
        {
            // The commissar's keys run from tutorial_battle_<id>_1 to _5. Each wait pairs a key
            // with the game state that step needs; for id "2" the first wait is for
            // tutorial_battle_2_1 while GameScene is active.
            Assert.True(RunUntil(() => ActiveScene == "GameScene" && CommissarText() == "tutorial_battle_" + id + "_1", 60f), "the battle's first step");
            GameManager game = NoSingleton<GameManager>.Instance;
            // The battle must be flagged as a tutorial game.
            Assert.True(game.IsTutorialGame);
            Player.Player.Click("CommissarButton");
            Assert.True(RunUntil(() => CommissarText() == "tutorial_battle_" + id + "_2", 10f), "the next step on ok");
            Player.Player.Click("CommissarButton");
            // Keeps the offered start hand.
            Player.Player.Click("SelectHandButton");
            // Step 3 also waits until the game has started and it is this player's turn; ending
            // the turn must still be blocked at this point.
            Assert.True(RunUntil(() => CommissarText() == "tutorial_battle_" + id + "_3" && game.IsStarted && game.CurrentPlayerIndex == game.PlayerIndex, 30f), "play a card");
            Assert.True(game.BlockEndTurn);
            Player.Player.Click("CommissarButton");
            Transform hand = game.BoardGameObject.PlayerHand.transform;
            // Waits for an active card directly in the hand, then drags the first such card onto
            // the player's field.
            Assert.True(RunUntil(() => hand.GetComponentsInChildren<GameCompositeCard>().Any(c => c.transform.parent == hand && c.gameObject.activeSelf), 10f));
            DragOnto(hand.GetComponentsInChildren<GameCompositeCard>().First(c => c.transform.parent == hand && c.gameObject.activeSelf).Card.gameObject, game.BoardGameObject.PlayerHeroPanel.Field);
            // Step 4 also needs the end-turn block lifted, which follows from playing the card.
            Assert.True(RunUntil(() => CommissarText() == "tutorial_battle_" + id + "_4" && !game.BlockEndTurn, 10f), "end the turn");
            Player.Player.Click("CommissarButton");
            Player.Player.Click("EndTurnButton");
            // Step 5 also waits until the variants request held by GlobalManager lists at least
            // one action.
            Assert.True(RunUntil(() => CommissarText() == "tutorial_battle_" + id + "_5" && ((Variants)SimpleSingleton<GlobalManager>.Instance.Requests["variants"]).Actions.Count > 0, 20f), "attack");
            Player.Player.Click("CommissarButton");
            // Attacks by dragging the player's first unit onto the enemy commander.
            DragOnto(game.UnitsList[game.PlayerIndex][0].Unit.gameObject, game.BoardGameObject.EnemyHeroPanel.Hero.gameObject);
            Assert.True(RunUntil(() => game.IsGameFinished, 20f), "the battle won");
            // The result request must report the player as winner.
            Assert.Equal("winner", ((Result)SimpleSingleton<GlobalManager>.Instance.Requests["result"]).Res);
        }

        /// <summary>The prizes of the battle, then "next" until they close; the player leaves the battle.</summary>
        /// <summary>A new guest on a server whose new accounts have every tutorial to play: the first tutorial battle starts.</summary>
        private void SignInAsANewPlayerOfTheTutorials()
        {
            StartServer();
            // TutorialsPending is set after the server starts and before the guest account exists,
            // so that account is created with its tutorials to play.
            Server.State.TutorialsPending = true;
            StartClient();
            Assert.True(RunUntil(() => Find("GuestLoginButton") != null), "sign-in screen");
            Player.Player.Click("GuestLoginButton");
            // An in.playtutorial message from the client shows the first tutorial battle was
            // requested.
            Assert.True(RunUntil(() => Sent("in.playtutorial").Count > 0, 30f));
            _uid = Server.State.Accounts[0].Uid;
        }

        private static void LeaveTheBattle()
        {
            // Clicks NextButton up to 10 times, 2 seconds apart, while the prizes popup is still
            // open. Hitting the bound does not fail the test by itself, but the scene check below
            // fails if the battle is not left within 30 seconds.
            Assert.True(RunUntil(() => Object.FindObjectOfType<Assets.Scripts.Popups.PrizesPopup>() != null, 20f), "prizes popup");
            for (int i = 0; i < 10 && Object.FindObjectOfType<Assets.Scripts.Popups.PrizesPopup>() != null; i++)
            {
                Player.Player.Click("NextButton");
                EngineLoop.RunFor(2f);
            }
            Assert.True(RunUntil(() => ActiveScene != "GameScene", 30f), "left the battle");
        }

        [Fact]
        public void FirstTutorialBattleRunsThroughItsStepsAndItsCompletionIsRecorded()
        {
            SignInAsANewPlayerOfTheTutorials();

            PlayTutorialBattle("1");
            Assert.True(RunUntil(() => Completed("tutorial_1"), 10f), "completion recorded on the server");
            // Exactly one completion message is sent; it is not marked skipped and names
            // tutorial_1.
            Assert.False((bool)Sent("in.completetutorial").Single().Json!["skipped"]!);
            Assert.Equal("tutorial_1", (string)Sent("in.completetutorial").Single().Json!["tutorial_id"]!);
            LeaveTheBattle();
            // After the battle the menu offers the second tutorial, and no second in.playtutorial
            // has been sent.
            Assert.True(RunUntil(() => Find("_TutorialButton2") != null, 30f), "the tutorial menu, for the next one");
            Assert.Single(Sent("in.playtutorial"));
        }

        [Fact]
        public void DeckBuildingTutorialRunsFromTheHomeScreenThroughTheDeckBuilderAndIsCompleted()
        {
            OnHomeScreen();
            // Counts the analytics events queued so far, so that only later events are checked at
            // the end.
            int queued = Infinario.Infinario.GetInstance().QueuedEvents.Count;
            // Tutorial_5 is the deck-building scenario, and its popups use tutorial_4_ keys.
            Reopen("tutorial_5");
            Assert.True(RunUntil(ScenarioRunning, 10f), "tutorial started");

            // The scenario takes over the play button by overriding its OpenModeSelectionScreen
            // command.
            Assert.True(RunUntil(() => Assets.Dependencies.GlobalRoot.Instance.ButtonCommandsStorage.HasActionOverride(Assets.Scripts.UI.Core.ButtonCommands.ButtonCommandTypes.OpenModeSelectionScreen), 10f), "the play button leads to the tutorial");
            Player.Player.Click("_playButton");
            Assert.True(RunUntil(() => PopupText() == "tutorial_4_1", 5f), "the play button shows the tutorial's first popup");
            // Waits one second after each popup before making the click that popup asks for.
            EngineLoop.RunFor(1f);
            Player.Player.Click("_buttonRight");
            Assert.True(RunUntil(() => ActiveScene == "DeckBuilderScene" && PopupText() == "tutorial_4_6", 20f), "deck builder");
            EngineLoop.RunFor(1f);
            Player.Player.Click("CreateDeckButton");
            Assert.True(RunUntil(() => PopupText() == "tutorial_4_7", 5f));
            EngineLoop.RunFor(1f);
            Player.Player.Click("EmptyButton");
            Assert.True(RunUntil(() => PopupText() == "tutorial_4_9", 5f));
            EngineLoop.RunFor(1f);
            // Terran matches AddOneCard, which looks in the terran grid first.
            Player.Player.Click("terranHeroToggle");
            EngineLoop.Step();
            EngineLoop.RunFor(1f);
            Player.Player.Click("_selectHeroButton");
            Assert.True(RunUntil(() => PopupText() == "tutorial_4_9_1", 5f));
            EngineLoop.RunFor(1f);
            Player.Player.Click("ModulesTabToggle");
            Assert.True(RunUntil(() => PopupText() == "tutorial_4_9_2", 5f));
            EngineLoop.RunFor(1f);
            // The module card has no UI control, so it is clicked as a scene object.
            ClickObject(Find("ModulesPrefab(Clone)"));
            Assert.True(RunUntil(() => PopupText() == "tutorial_4_9_3", 5f));
            EngineLoop.RunFor(1f);
            Player.Player.Click("_buttonRight");
            Assert.True(RunUntil(() => PopupText() == "tutorial_4_9_4", 5f));
            EngineLoop.RunFor(1f);
            Player.Player.Click("CardsTabToggle");
            // Then the player does what each popup asks: "ok", cards up to 25, then back to the deck list.
            for (int i = 0; i < 80 && ScenarioRunning(); i++)
            {
                // Each pass steps one frame and takes one action: accept an open popup, stop when
                // no deck is being edited, add a card while the deck has fewer than 25, or else
                // press BackButton. The loop ends after 80 passes or once the scenario stops.
                EngineLoop.Step();
                if (Find("_popup") != null && Find("_buttonRight") != null)
                {
                    Player.Player.Click("_buttonRight");
                }
                else if (Assets.Scripts.UI.SceneContollers.DeckBuilder.DeckManager.Instance.CurrentDeck == null)
                {
                    // With no deck under edit the player is back at the deck list, so the loop has
                    // nothing left to do.
                    break;
                }
                else if (Assets.Scripts.UI.SceneContollers.DeckBuilder.DeckManager.Instance.CurrentDeck.Count() < 25)
                {
                    AddOneCard();
                }
                else if (Find("BackButton") != null)
                {
                    Player.Player.Click("BackButton");
                }
            }

            Assert.True(RunUntil(() => !ScenarioRunning(), 10f), "tutorial finished");
            Assert.True(RunUntil(() => Completed("tutorial_5"), 10f), "completion recorded on the server");
            // The tutorial funnel reaches the analytics: its start, its steps and its end.
            var funnel = Infinario.Infinario.GetInstance().QueuedEvents.Skip(queued).Select(e => e.Type).ToList();
            Assert.Contains("tutorial_start_client", funnel);
            Assert.Contains("tutorial_step_client", funnel);
            Assert.Contains("tutorial_end_client", funnel);
        }

        [Fact]
        public void CraftingTutorialLeadsFromTheHomeScreenToCraftingTheAttacheAndIsCompleted()
        {
            OnHomeScreen();
            // A new player (the starter gives spare copies to disperse and one Attache) whose crafting tutorial is still to play.
            Server.State.Update(_uid, account => account.Tutorials.Find(t => t.Id == "tutorial_6").Completed = false);
            // Restarting makes the client sign in again and read the reopened tutorial at sign-in.
            Restart();
            Player.Player.Click("GuestLoginButton");
            Assert.True(RunUntil(() => ActiveScene == "HomeScene" && ScenarioRunning(), 30f), "tutorial started");

            Assert.True(RunUntil(() => PopupText() == "tutorial_5_0", 10f), "the tutorial points at the decks button");
            Player.Player.Click("_decksButton");
            Assert.True(RunUntil(() => ActiveScene == "DeckBuilderScene", 20f), "deck builder");
            EngineLoop.RunFor(1f);
            Player.Player.Click("FusionButtonToggle");
            Assert.True(RunUntil(() => PopupText() == "tutorial_5_2", 5f), "fusion factory");
            EngineLoop.RunFor(1f);
            Player.Player.Click("_buttonRight");
            Assert.True(RunUntil(() => PopupText() == "tutorial_5_5", 5f), "pick the Attache");
            EngineLoop.RunFor(1f);
            // Clicks the first visible card in CardsField, which is the card the popup asks the
            // player to pick.
            ClickObject(Object.FindObjectsOfType<Assets.Scripts.Game.GameCompositeCard>()
                .First(c => c.gameObject.activeInHierarchy && c.transform.parent == Find("CardsField").transform).Card.gameObject);
            EngineLoop.RunFor(1f);
            Player.Player.Click("CreateButton");
            Assert.True(RunUntil(() => PopupText() == "tutorial_5_7", 5f), "crafted");
            EngineLoop.RunFor(1f);
            Player.Player.Click("_buttonRight");
            Assert.True(RunUntil(() => PopupText() == "tutorial_5_9", 5f));
            EngineLoop.RunFor(1f);
            Player.Player.Click("_buttonRight");
            Assert.True(RunUntil(() => PopupText() == "tutorial_5_10", 5f), "disperse the spare copies");
            EngineLoop.RunFor(1f);
            Player.Player.Click("DisperseAllButton");

            Assert.True(RunUntil(() => !ScenarioRunning(), 10f), "tutorial finished");
            Assert.True(RunUntil(() => Completed("tutorial_6"), 10f), "completion recorded on the server");
            // One starter copy plus the crafted one gives 2 copies of the Attache.
            Assert.Equal(2, Server.State.Read(st => st.FindByUid(_uid).Cards["neut_u_Attache"]));
        }

        [Fact]
        public void SkippingTheTutorialsFromTheTutorialOptionsCompletesEveryPendingOneAsSkipped()
        {
            OnHomeScreen();
            // Reopens both scenarios so the skip has two pending tutorials to complete.
            Reopen("tutorial_5", "tutorial_6");
            Assert.True(RunUntil(() => Assets.Dependencies.GlobalRoot.Instance.ButtonCommandsStorage.HasActionOverride(Assets.Scripts.UI.Core.ButtonCommands.ButtonCommandTypes.OpenModeSelectionScreen), 10f));
            Player.Player.Click("_playButton");
            Assert.True(RunUntil(() => PopupText() == "tutorial_4_1", 5f));

            // Opens the tutorial options, asks to skip, and confirms through two dialogs.
            Player.Player.Click("_tutorialButton");
            Player.Player.Click("_skipTutorialStepButton");
            Player.Player.Click("SkipTutorialConfirmButton");
            Player.Player.Click("YesButton");

            Assert.False(ScenarioRunning());
            Assert.True(RunUntil(() => Completed("tutorial_5") && Completed("tutorial_6"), 10f), "both recorded on the server");
            // The ids are sorted, so the check does not depend on the order in which the two
            // messages were sent.
            Assert.Equal(new[] { "tutorial_5", "tutorial_6" }, Sent("in.completetutorial").Select(m => (string)m.Json!["tutorial_id"]!).OrderBy(id => id));
            Assert.All(Sent("in.completetutorial"), m => Assert.True((bool)m.Json!["skipped"]!));
            // The client also marks the tutorial games as finished.
            Assert.True(Assets.Scripts.Game.MainMenuManager.Instance.TutorialGamesFinished);
        }

        [Fact]
        public void CraftingTutorialThePlayerCannotAffordIsReportedSkippedAndDoesNotComeBack()
        {
            OnHomeScreen();
            // With no Attache, five scouts and no scrap, the crafting tutorial cannot be afforded;
            // after sign-in it is reported as skipped and no scenario runs.
            Server.State.Update(_uid, account =>
            {
                account.Tutorials.Find(t => t.Id == "tutorial_6").Completed = false;
                account.Cards["neut_u_Attache"] = 0;
                account.Cards["neu_scout"] = 5;
                account.Money["scrap"] = 0;
            });
            Restart();
            Player.Player.Click("GuestLoginButton");

            Assert.True(RunUntil(() => Completed("tutorial_6"), 30f), "completion recorded on the server");
            Assert.True((bool)Sent("in.completetutorial").Single().Json!["skipped"]!);
            Assert.False(ScenarioRunning());

            // A second sign-in checks the skipped tutorial stays completed, with no scenario and
            // no new completion message.
            Restart();
            Player.Player.Click("GuestLoginButton");
            Assert.True(RunUntil(() => ActiveScene == "HomeScene", 30f));
            EngineLoop.RunFor(2f);
            Assert.True(GlobalManager.Instance.GetRequest<UserState>().IsTutorialCompleted("tutorial_6"));
            Assert.False(ScenarioRunning());
            Assert.Single(Sent("in.completetutorial"));
        }

        [Fact]
        public void TutorialMenuRunsTheSecondAndThirdTutorialBattlesToCompletion()
        {
            SignInAsANewPlayerOfTheTutorials();
            // Marking the first battle done and restarting makes the client show the tutorial menu
            // instead of starting that battle.
            Server.State.Update(_uid, account => account.Tutorials.Find(t => t.Id == "tutorial_1").Completed = true);
            Restart();
            Player.Player.Click("GuestLoginButton");
            Assert.True(RunUntil(() => Find("_TutorialButton2") != null, 30f), "tutorial menu");
            // Only the in.playtutorial from the first sign-in has been sent.
            Assert.Single(Sent("in.playtutorial"));

            Player.Player.Click("_TutorialButton2");

            // Clicking the menu entry sends a second in.playtutorial, and it names tutorial_2.
            Assert.True(RunUntil(() => Sent("in.playtutorial").Count == 2, 10f), "tutorial battle searched");
            Assert.Equal("tutorial_2", (string)Sent("in.playtutorial").Last().Json!["tutorial_id"]!);
            PlayTutorialBattle("2");
            Assert.True(RunUntil(() => Completed("tutorial_2"), 10f), "completion recorded on the server");
            LeaveTheBattle();

            Assert.True(RunUntil(() => Find("_TutorialButton3") != null, 30f), "the tutorial menu, for the third one");
            Player.Player.Click("_TutorialButton3");
            PlayTutorialBattle("3");
            Assert.True(RunUntil(() => Completed("tutorial_3"), 10f), "completion recorded on the server");
            // Completions arrive in play order, and tutorial_1 is absent because it was marked
            // done on the server.
            Assert.Equal(new[] { "tutorial_2", "tutorial_3" }, Sent("in.completetutorial").Select(m => (string)m.Json!["tutorial_id"]!));
        }

        [Fact]
        public void PostponingTheDeckBuildingTutorialOpensTheDeckBuilderWithoutCompletingIt()
        {
            OnHomeScreen();
            Reopen("tutorial_5");
            Assert.True(RunUntil(() => Assets.Dependencies.GlobalRoot.Instance.ButtonCommandsStorage.HasActionOverride(Assets.Scripts.UI.Core.ButtonCommands.ButtonCommandTypes.OpenModeSelectionScreen), 10f));
            Player.Player.Click("_playButton");
            Assert.True(RunUntil(() => PopupText() == "tutorial_4_1", 5f));

            // _buttonLeft postpones instead of accepting: the scenario stops, the deck builder
            // opens, the postpone count becomes 1, and nothing is sent to the server.
            Player.Player.Click("_buttonLeft");

            Assert.False(ScenarioRunning());
            Assert.True(RunUntil(() => ActiveScene == "DeckBuilderScene", 20f), "deck builder");
            Assert.Equal(1, SimpleSingleton<TutorialScenarios>.Instance.GetCurrentPostponeCountForScenario("tutorial_5"));
            Assert.Empty(Sent("in.completetutorial"));
            Assert.False(Completed("tutorial_5"));
        }
    }
}
