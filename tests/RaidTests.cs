/*
 * Drives the raid mode through clicks on named scene objects and checks both sides: the client's
 * RaidManager and PopupController singletons, and the server's raid run for the signed-in account.
 * Private helpers build state in the order the client needs it: home with raid unlocked, a started
 * raid, a commander, a finished draft, a finalized deck and the map. Each test chains the helpers
 * it needs. Server outcomes such as a pending battle room, a finished battle or a queue drop are
 * pushed by calling RaidReplies on the server state, and the tests then wait for the client to
 * react.
 */
using Assets.Dependencies;
using Assets.Scripts;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.Scenes;
using Assets.Scripts.Events;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.PopupControllers;
using Assets.Scripts.Missions.NewMissions;
using Assets.Scripts.Popups;
using Assets.Scripts.Raid;
using Assets.Scripts.UI.Core.ButtonCommands;
using Assets.Scripts.UI.SceneContollers.Popups;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>
    /// Raid mode from the home screen's raid button: the start with a ticket or credits, the draft of a
    /// commander, modules and cards, the map, the raid battle's start, its outcome as the battle's server pushes it,
    /// rewards, retreat, keep-alive and queue events. Buttons that only the prefab binds (no field in the code: the
    /// ticket popup's OK, the retreat popup's accept, the summary's close) are pressed by calling the method the
    /// prefab binds them to.
    /// </summary>
    public class RaidTests : ClientTest
    {
        private static RaidManager Raid => SimpleSingleton<RaidManager>.Instance;

        private static PopupController Popups => SimpleSingleton<PopupController>.Instance;

        /// <summary>
        /// Reads the uid from the client's cached userstate reply, so it is only usable once
        /// sign-in has filled that request.
        /// </summary>
        private static string MyUid => ((UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"]).Uid;

        /// <summary>
        /// The server's raid for this account; several tests assert it is null once the raid has
        /// ended. The ! assumes the account exists on the server.
        /// </summary>
        private RaidRun ServerRaid => Server.State.Read(s => s.FindByUid(MyUid)!.Raid);

        /// <summary>Signs in, closes the first visit's missions popup, and opens the raid mode (as the last game it asked for would).</summary>
        private void OnHomeWithRaidOpen()
        {
            SignInAsGuest();
            Assert.True(RunUntil(() => Object.FindObjectOfType<NewMissionsListPopup>() != null, 10f));
            // Closed through its method instead of a click, so no path to its close button is
            // needed.
            Object.FindObjectOfType<NewMissionsListPopup>().Close();
            Assert.True(RunUntil(() => Raid.CurrentState == RaidState.NotStarted));
            // Sets the account's raid mode counter on the server to 0, and the next line waits
            // until the client's AvailableModes reports raid as unlocked.
            SocialReplies.ModeCounter(Server.State, MyUid, "raid", 0);
            Assert.True(RunUntil(() => SimpleSingleton<AvailableModes>.Instance.IsUnlocked("raid")));
        }

        /// <summary>No ticket left: the raid button opens the popup that sells one.</summary>
        private void OpenRaidWithoutATicket()
        {
            OnHomeWithRaidOpen();
            // Tickets are zeroed both on the server and in the client's cached userstate, so the
            // client picks the popup for buying a ticket without waiting for a refresh.
            Server.State.Update(MyUid, a => a.RaidTickets = 0);
            ((UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"]).RaidKeysCount = 0;
            Player.Player.Click("_raidButton");
        }

        private void StartWithTicket()
        {
            OnHomeWithRaidOpen();
            Player.Player.Click("_raidButton");
            Assert.True(RunUntil(() => Popups.HasPopup<TicketRaidPopup>(), 5f));
            EngineLoop.Step();
            Player.Player.Click("Pop_Up_TicketRaid(Clone)/OkButton");
            // The raid counts as started only when both hold: the raid scene is active and the
            // manager is waiting for a commander.
            Assert.True(RunUntil(() => ActiveScene == "RaidScene" && Raid.SelectingHero));
        }

        private void PickCommander(string faction)
        {
            // The faction name doubles as the clicked object's name, so callers pass "annunaki" or
            // "terran".
            Player.Player.Click(faction);
            Player.Player.Click("_chooseHeroButton");
            // Cards being set while SelectingHero has cleared shows that the reply to the
            // commander choice has been applied.
            Assert.True(RunUntil(() => Raid.Cards != null && !Raid.SelectingHero));
        }

        private void Draft()
        {
            // Capped at 20 rounds, so a draft that never becomes finishable fails at the assert
            // below instead of looping forever.
            for (int i = 0; i < 20 && !Raid.IsDeckCreationCanBeFinished; i++)
            {
                // The count taken before the click lets the next wait tell that this click sent a
                // new choice.
                int sent = Sent("in.raidmakechoice").Count;
                Player.Player.Click("Choice1/_chooseButtonPanel/_chooseButton");
                Assert.True(RunUntil(() => Sent("in.raidmakechoice").Count > sent, 5f));
                // Waits for the reply so the next click is not made while a choice is still
                // pending. The result is not asserted; a lost click shows up in the next round's
                // count check.
                RunUntil(() => !SimpleSingleton<GlobalManager>.Instance.Requests["out.raidmakechoice"].InProgress, 5f);
            }
            Assert.True(Raid.IsDeckCreationCanBeFinished);
        }

        private void Finalize()
        {
            Player.Player.Click("_finishDeckCreationButton");
            // The finish button asks for confirmation first, and YesButton accepts it.
            Player.Player.Click("YesButton");
            Assert.True(RunUntil(() => Raid.CurrentState == RaidState.Playing && Raid.Map != null));
        }

        /// <summary>A finalized raid deck of the Annunaki commander, with the map on the screen.</summary>
        private void OnTheMap()
        {
            StartWithTicket();
            PickCommander("annunaki");
            Draft();
            Finalize();
            Player.Player.Click("_goToMapButton");
            // Vega's system object appearing shows that the map view has been built.
            Assert.True(RunUntil(() => Find("System_sys_vega") != null, 5f));
        }

        private void MoveTo(string system)
        {
            Player.Player.Click("System_" + system);
            Player.Player.Click("_moveButton");
            // The move counts as done only when the client's map reports the fleet in that system.
            Assert.True(RunUntil(() => Raid.Map != null && Raid.Map.Current == system, 5f));
        }

        [Fact]
        public void RaidButtonWithATicketStartsTheRaidAndOpensTheRaidScene()
        {
            OnHomeWithRaidOpen();

            Player.Player.Click("_raidButton");
            Assert.True(RunUntil(() => Popups.HasPopup<TicketRaidPopup>(), 5f));
            EngineLoop.Step();
            Player.Player.Click("Pop_Up_TicketRaid(Clone)/OkButton");

            Assert.True(RunUntil(() => ActiveScene == "RaidScene" && Raid.SelectingHero));
            // The start request names the ticket item it spends.
            Assert.Equal("raid_key_1", (string)Sent("in.startraid").Single().Json["itemid"]!);
            Assert.Equal(0, Server.State.Read(s => s.FindByUid(MyUid)!.RaidTickets));
            // Credits stay at 500 and the ticket count falls to 0, so the start spent the ticket
            // and no credits.
            Assert.Equal(500, Server.State.Read(s => s.FindByUid(MyUid)!.Money["credits"]));
            Assert.True(RunUntil(() => Find("_chooseHeroButton") != null, 5f));
        }

        [Fact]
        public void WithoutATicketTheRaidIsPaidInCredits()
        {
            OpenRaidWithoutATicket();
            Assert.True(RunUntil(() => Popups.HasPopup<RaidEnterPopup>(), 5f));
            RaidEnterPopup popup = Popups.Get<RaidEnterPopup>();
            // With 500 credits the credits purchase is offered as pressable.
            Assert.True(popup.BuyRaidTicketButton.interactable);
            Player.Player.Click("BuyRaidTicketButton");

            Assert.True(RunUntil(() => ActiveScene == "RaidScene" && Raid.SelectingHero));
            // 500 before and 350 after, so the raid cost 150 credits; the server and the client's
            // cached budget must agree.
            Assert.Equal(350, Server.State.Read(s => s.FindByUid(MyUid)!.Money["credits"]));
            Assert.Equal(350, ((UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"]).GetMoneyBudget("credits"));
        }

        [Fact]
        public void ATicketForRealMoneyEndsUnpaid()
        {
            OpenRaidWithoutATicket();
            Assert.True(RunUntil(() => Popups.HasPopup<RaidEnterPopup>() && Popups.Get<RaidEnterPopup>().BuyRaidTicketButton.interactable, 5f));
            Player.Player.Click("RealMoneyBuyRaidTicketButton");

            // The billing stand-in has no price for the real-money ticket, so its click starts nothing.
            RunUntil(() => false, 3f);
            // Nothing is sent, the scene stays home and no raid exists on the server, so the click
            // had no effect.
            Assert.Empty(Sent("in.startraid"));
            Assert.Equal("HomeScene", ActiveScene);
            Assert.Null(ServerRaid);
            Assert.Equal(500, Server.State.Read(s => s.FindByUid(MyUid)!.Money["credits"]));
        }

        [Fact]
        public void ChoosingACommanderSendsItAndOffersItsModules()
        {
            StartWithTicket();

            PickCommander("annunaki");

            // The commander choice is the only make-choice request so far, and it carries the
            // hero's id.
            Assert.Equal("hero_annunaki", (string)Sent("in.raidmakechoice").Single().Json["uid"]!);
            Assert.Equal("hero_annunaki", ServerRaid.Hero);
            Assert.Equal("Annunaki", Raid.Deck.Hero.Faction);
            // Every offered card is a HeroSkill of the chosen faction, so the first offers after a
            // commander are its modules.
            Assert.All(Raid.Cards, c => Assert.Equal("Annunaki", ((HeroSkill)c).Faction));
            // The choice panel replacing the commander button shows that the screen moved on to
            // the draft.
            Assert.True(RunUntil(() => Find("Choice1/_chooseButtonPanel/_chooseButton") != null && Find("_chooseHeroButton") == null, 5f));
        }

        [Fact]
        public void DraftedChoicesFillTheRaidDeckUntilItMayBeFinished()
        {
            StartWithTicket();
            PickCommander("terran");

            Draft();

            RaidRun raid = ServerRaid;
            // The server holds RaidReplies.Modules skills and 10 cards, and the client's deck
            // matches both counts.
            Assert.Equal(RaidReplies.Modules, raid.Skills.Count);
            Assert.Equal(10, raid.Cards.Count);
            Assert.Equal(10, Raid.Deck.Count());
            Assert.Equal(RaidReplies.Modules, Raid.Deck.ModulesIdList.Count);
            Assert.True(RunUntil(() => Find("_finishDeckCreationButton") != null, 5f));
        }

        [Fact]
        public void AnOfferedCardIsShownInItsChoice()
        {
            StartWithTicket();
            PickCommander("terran");
            // Makes exactly RaidReplies.Modules choices, the module count the draft test checks,
            // so the offer left in Choice1 is a card.
            for (int i = 0; i < RaidReplies.Modules; i++)
            {
                int sent = Sent("in.raidmakechoice").Count;
                Player.Player.Click("Choice1/_chooseButtonPanel/_chooseButton");
                Assert.True(RunUntil(() => Sent("in.raidmakechoice").Count > sent, 5f));
                RunUntil(() => !SimpleSingleton<GlobalManager>.Instance.Requests["out.raidmakechoice"].InProgress, 5f);
            }

            GameObject card = Find("Choice1/_cardAnchorPanel/_cardAnchor/CardPrefab(Clone)");
            // The card shown under the first choice must be the first offered card, compared by
            // string id.
            Assert.Equal(((CompressedCard)Raid.Cards[0]).StringId, card.GetComponent<GameCompositeCard>().Card.Card.StringId);
        }

        [Fact]
        public void FinishingTheDeckAfterConfirmingStartsTheMap()
        {
            StartWithTicket();
            PickCommander("terran");
            Draft();

            Finalize();

            // Finalizing sends one request, marks the server raid as playing and starts the fleet
            // at sys_start.
            Assert.Single(Sent("in.finalizechoice"));
            Assert.True(ServerRaid.Playing);
            Assert.Equal("sys_start", Raid.Map.Current);
            Player.Player.Click("_goToMapButton");
            Assert.True(RunUntil(() => Find("System_sys_start") != null, 5f));
            // The caption gives the system's name and marks where the fleet is.
            Assert.Equal("Haven (fleet here)", Find("System_sys_start").GetComponent<Text>().text);
        }

        [Fact]
        public void ChoosingAReachableSystemAndMovingSendsTheFleetThere()
        {
            OnTheMap();

            Player.Player.Click("System_sys_deneb");
            // Selecting sys_deneb from sys_start shows no move button, unlike sys_vega in the next
            // line.
            Assert.Null(Find("_moveButton"));
            MoveTo("sys_vega");

            Assert.Equal("sys_vega", (string)Sent("in.raidmove").Single().Json["system"]!);
            Assert.Equal("sys_vega", ServerRaid.Current);
            // The caption moves with the fleet, and a play button appears for the new system.
            Assert.True(RunUntil(() => Find("System_sys_vega").GetComponent<Text>().text == "Vega (fleet here)", 5f));
            Assert.True(RunUntil(() => Find("RaidMapVisualizer/_playButtonPanel/_playButton") != null, 5f));
        }

        [Fact]
        public void PlayOnAContestedSystemAsksForARaidBattleAndLoadsTheBattle()
        {
            OnTheMap();
            MoveTo("sys_vega");

            Player.Player.Click("RaidMapVisualizer/_playButtonPanel/_playButton");

            Assert.True(RunUntil(() => UnitySingleton<SceneLoader>.Instance.SceneName == "GameScene", 5f));
            Assert.Single(Sent("in.raidsearchgame"));
            // The client stores the room the server made for the raid battle, and the search flag
            // is cleared once the battle scene loads.
            Assert.Equal(ServerRaid.Room, UnitySingleton<MainMenuManager>.Instance.LastRoomId);
            Assert.False(Raid.LookingForGameInProgress);
        }

        [Fact]
        public void TheRaidBattleIsPlayedInItsRoomAndItsDefeatCostsAFleet()
        {
            OnTheMap();
            MoveTo("sys_vega");
            Player.Player.Click("RaidMapVisualizer/_playButtonPanel/_playButton");
            // Waits up to 30 seconds for a game manager flagged as a raid battle and for cards in
            // its start hand.
            Assert.True(RunUntil(() => NoSingleton<GameManager>.HasInstance() && NoSingleton<GameManager>.Instance.RaidFlag
                && NoSingleton<GameManager>.Instance.StartHandGameObject.GetComponentsInChildren<GameCompositeCard>().Length > 0, 30f), "a raid battle's start hand");
            // Keeping the start hand is what lets the battle run.
            Player.Player.Click("SelectHandButton");
            Assert.True(RunUntil(() => NoSingleton<GameManager>.Instance.IsStarted, 30f), "the battle runs");

            Player.Player.Click("_optionsButton");
            Player.Player.Click("SurrenderButton");
            // Surrender takes three clicks: options, surrender, then the extended confirmation.
            Player.Player.Click("SurrenderExdendedNode");

            // A lost battle costs one fleet and clears the battle room on the server.
            Assert.True(RunUntil(() => ServerRaid.Fleets == RaidReplies.StartFleets - 1, 20f), "a fleet lost");
            Assert.Null(ServerRaid.Room);
        }

        /// <summary>A raid battle for the fleet's system, as the raid's search makes it on the server.</summary>
        private void BattlePending()
        {
            // Finishing a battle clears the room, so each battle to be finished needs this call
            // again.
            Server.State.Update(MyUid, a => a.Raid!.Room = "raid-test");
        }

        [Fact]
        public void AWonBattleLiberatesTheSystemAndTheRaidSceneShowsItsPrizes()
        {
            OnTheMap();
            MoveTo("sys_vega");
            BattlePending();

            // A non-null result shows the server accepted the finished battle.
            Assert.NotNull(RaidReplies.BattleFinished(Server.State, MyUid, won: true));
            // The system has no battles left and a bonus reward is set, so the client has taken in
            // the win.
            Assert.True(RunUntil(() => Raid.Map.Systems["sys_vega"].BattlesLeft == 0 && Raid.Map.BonusReward != null, 5f));
            // Back from the battle to the raid scene (what the battle's end does).
            UnitySingleton<SceneLoader>.Instance.GoToNextScene("RaidScene");
            // The prizes popup's caption, shown back in the raid scene, precedes the salvage
            // popup.
            Assert.True(RunUntil(() => Find("PrizesPopup(Clone)/Text") != null, 10f), "the planet captured caption");
            Player.Player.Click("PrizesPopup(Clone)/NextButtonPanel/NextButton");

            Assert.True(RunUntil(() => Popups.HasPopup<SalvagePopupController>(), 5f));
            // The field's text holds "+ 25", while the value text checked below reads "+25"; the
            // two are different objects.
            Assert.Equal("+ 25", Popups.Get<SalvagePopupController>().ScrapText.text);
            // The planet's popup stays until the player goes on through its rewards.
            Assert.False(RunUntil(() => !Popups.HasPopup<SalvagePopupController>(), 3f), "the popup waits for the player");
            // Return is pressed on every poll, so the popup steps forward until the prize value is
            // shown.
            Assert.True(RunUntil(() => { Player.Player.Execute("key Return"); return Find("Pop_up_Salvage(Clone)/Scrap/ValueTextPanel/ValueText").GetComponent<Text>().text == "+25"; }, 10f), "the prize shown");
            // Keeps pressing Return until the popup has gone through its rewards and closed.
            Assert.True(RunUntil(() => { Player.Player.Execute("key Return"); return !Popups.HasPopup<SalvagePopupController>(); }, 30f), "the popup closed");
            // 100 to start, 10 the won battle, 25 the prize.
            Assert.Equal(135, Server.State.Read(s => s.FindByUid(MyUid)!.Money["scrap"]));
        }

        [Fact]
        public void LosingTheLastFleetEndsTheRaidWithItsSummary()
        {
            OnTheMap();
            MoveTo("sys_vega");

            // Each round needs a pending room because a finished battle clears it; StartFleets
            // losses leave no fleet.
            for (int i = 0; i < RaidReplies.StartFleets; i++)
            {
                BattlePending();
                RaidReplies.BattleFinished(Server.State, MyUid, won: false);
            }

            Assert.True(RunUntil(() => Popups.HasPopup<RaidSummaryPopup>(), 10f));
            // "3" expects RaidReplies.StartFleets to be 3, one lost battle per fleet.
            Assert.True(RunUntil(() => Popups.Get<RaidSummaryPopup>().BattlesLost.text == "3", 5f));
            Assert.Null(ServerRaid);
            EngineLoop.Step();
            // Closing the summary returns home with the raid manager reset to NotStarted.
            Player.Player.Click("Pop_up_RaidSummary(Clone)/CloseButton");
            Assert.True(RunUntil(() => ActiveScene == "HomeScene" && Raid.CurrentState == RaidState.NotStarted));
        }

        [Fact]
        public void RaidRewardsShowTheRaidsTotals()
        {
            OnTheMap();
            MoveTo("sys_vega");
            BattlePending();
            RaidReplies.BattleFinished(Server.State, MyUid, won: true);
            Assert.True(RunUntil(() => Raid.Map.BonusReward != null, 5f));

            // Runs the command that the rewards button would run, without a click.
            GlobalRoot.Instance.ButtonCommandsStorage.Execute(ButtonCommandTypes.ShowRaidRewards, CustomObject.Empty);

            Assert.True(Popups.HasPopup<SalvageTotalPopupController>());
            // The totals popup writes the 25 scrap from the won system with a leading space and no
            // plus sign.
            Assert.Equal(" 25", Popups.Get<SalvageTotalPopupController>().ScrapText.text);
        }

        [Fact]
        public void RetreatAfterConfirmingEndsTheRaidAndReturnsHome()
        {
            StartWithTicket();
            PickCommander("terran");

            // Retreat is possible as soon as the commander is chosen, before any draft.
            Player.Player.Click("_retreatButton");
            Assert.True(Popups.HasPopup<RaidDeclinePopupController>());
            EngineLoop.Step();
            // The decline popup's accept ends the raid: one stop request, no server raid, then the
            // summary.
            Player.Player.Click("AcceptButton");

            Assert.True(RunUntil(() => Popups.HasPopup<RaidSummaryPopup>(), 10f));
            Assert.Single(Sent("in.stopraid"));
            Assert.Null(ServerRaid);
            EngineLoop.Step();
            Player.Player.Click("Pop_up_RaidSummary(Clone)/CloseButton");
            Assert.True(RunUntil(() => ActiveScene == "HomeScene" && Raid.CurrentState == RaidState.NotStarted));
        }

        [Fact]
        public void TheMapPingsTheRaidAndAQueueDropReturnsToTheRaidScene()
        {
            OnTheMap();
            // Waits one ping period plus a second, so at least one ping should have been sent.
            RunUntil(() => false, RaidSceneControllerPing + 1f);
            Assert.NotEmpty(Sent("in.pingraid"));
            // A non-default LastPing shows that the server recorded the ping.
            Assert.NotEqual(default, ServerRaid.LastPing);

            MoveTo("sys_vega");
            // Marks the client as searching, as a real search would, so the queue drop has a
            // search to cancel.
            Raid.LookingForGameInProgress = true;
            BattlePending();
            // The server drops the pending battle from the queue and reports that it did.
            Assert.True(RaidReplies.RemoveFromQueue(Server.State, MyUid));

            Assert.True(RunUntil(() => !Raid.LookingForGameInProgress, 5f));
            Assert.Null(ServerRaid.Room);
            // After the drop the client stops searching, the server room is empty and the raid
            // scene is shown again.
            Assert.True(RunUntil(() => ActiveScene == "RaidScene", 10f));
        }

        /// <summary>
        /// The raid scene controller's ping period, used above as the wait before checking pings.
        /// </summary>
        private const float RaidSceneControllerPing = Assets.Scripts.UI.SceneContollers.Raid.RaidSceneController.RAID_PING_TIME;
    }
}
