/*
 * Checks the analytics, logging, crash reporting, console and debug tooling of the running client.
 * The analytics queue is process-wide, so each test reads only what was queued after its own
 * construction. Account and CrashReports read the fake server's state, and State reads the cached
 * userstate response. Tests sign in through the harness, often via OnHomeScreen to get past the
 * first-visit popup. They then act through Player clicks, console commands or components created
 * on the spot, and assert on queued events, server state, files or engine globals.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Missions.NewMissions;
using Assets.Scripts.Popups;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>Analytics, diagnostics, logging and the developer tooling.</summary>
    public class ToolingTests : ClientTest
    {
        /// <summary>The Infinario client lives as long as the process: only what this test queued counts.</summary>
        private readonly int _queuedBefore = Infinario.Infinario.GetInstance().QueuedEvents.Count;

        private List<Infinario.QueuedEvent> Queued(string type)
        {
            // If five events were already queued when the test was built, Skip(5) drops them
            // before filtering by type.
            return Infinario.Infinario.GetInstance().QueuedEvents.Skip(_queuedBefore).Where(e => e.Type == type).ToList();
        }

        private Account Account
        {
            // Single throws unless the fake server holds exactly one account, so this is read only
            // in tests that sign in once.
            get { return Server.State.Accounts.Single(); }
        }

        private static UserState State
        {
            // The cast fails if the cached entry is not a UserState, so this is read only after
            // sign-in has filled Requests.
            get { return (UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"]; }
        }

        /// <summary>Signs in and closes the new missions popup of a new player's first visit.</summary>
        private void OnHomeScreen()
        {
            SignInAsGuest();
            Assert.True(RunUntil(() => Object.FindObjectOfType<NewMissionsListPopup>() != null, 10f));
            Object.FindObjectOfType<NewMissionsListPopup>().Close();
            // One more step lets the close take effect before the test clicks anything else.
            EngineLoop.Step();
        }

        private static SettingsPopupController OpenSettings()
        {
            // The first click opens the options menu and the second picks the settings entry
            // inside it.
            Player.Player.Click("_optionsButton");
            Player.Player.Click("OptionsButton");
            Assert.True(RunUntil(() => Object.FindObjectOfType<SettingsPopupController>() != null, 5f));
            return Object.FindObjectOfType<SettingsPopupController>();
        }

        private List<string> CrashReports()
        {
            // Reports are gathered across every account, so the count does not depend on which
            // account the upload after a restart lands on.
            return Server.State.Accounts.SelectMany(a => a.CrashReports).ToList();
        }

        [Fact]
        public void FirstSignInQueuesTheRegistrationEventWithTheAnalytics()
        {
            SignInAsGuest();

            // Assert.Single checks that this sign-in queued exactly one registration. Its user_id
            // is the device identifier, not the account uid.
            Infinario.QueuedEvent registration = Assert.Single(Queued("first_run_client"));
            Assert.Equal(SystemInfo.deviceUniqueIdentifier, registration.Properties["user_id"]);
            Assert.Equal("guest", registration.Properties["authorization"]);
            Infinario.QueuedEvent start = Assert.Single(Queued("process_start_client"));
            Assert.Equal(State.Name, start.Properties["user_name"]);
        }

        [Fact]
        public void SignInIdentifiesThePlayerToTheAnalytics()
        {
            SignInAsGuest();

            Assert.Equal(Account.Uid, Infinario.Infinario.GetInstance().CustomerIds[Infinario.Constants.ID_USER]);
            Assert.Equal(Account.Name, Infinario.Infinario.GetInstance().CustomerProperties["visible_name"]);
        }

        [Fact]
        public void LogToggleInSettingsWritesEncodedLogLines()
        {
            OnHomeScreen();
            string logFile = Application.persistentDataPath + Assets.Scripts.Log.ScLogger.LOG_FILE;
            // Nothing is written while logging is off, so every line read later was written after
            // the toggle.
            Assert.False(File.Exists(logFile));

            OpenSettings();
            Player.Player.Click("LogToggle");
            Assert.True(Assets.Plugins.PrefsManager.Instance.LogEnabled);
            Player.Player.Click("_decksButton");
            Assert.True(RunUntil(() => ActiveScene == "DeckBuilderScene"));

            string[] lines = File.ReadAllLines(logFile);
            // Lines are stored encoded, so the raw text never shows the scene name, yet one
            // decoded line ends with the scene-change entry. Its old scene is SplashScene because
            // navigation passes through the splash scene.
            Assert.DoesNotContain(lines, l => l.Contains("DeckBuilderScene"));
            Assert.Contains(lines, l => Encoder.DecodeString(l).EndsWith("[I][UserInteraction] Scene changed from: SplashScene to: DeckBuilderScene"));
        }

        [Fact]
        public void ReportedBugIsUploadedAsACrashPackOnTheNextStart()
        {
            OnHomeScreen();
            Player.Player.Click("_optionsButton");
            Player.Player.Click("_reportBugButton");
            Assert.True(RunUntil(() => Object.FindObjectOfType<ReportBugPopup>() != null, 5f));
            Player.Player.Execute("type TextField the deck builder froze");
            Player.Player.Click("SubmitButton");
            // Submitting only stores the report and shows the thank-you view. The upload happens
            // after the next start and guest sign-in.
            Assert.Empty(Account.CrashReports);
            Assert.True(Find("ThankYouBlock") != null && Find("TextField") == null, "the thank-you view instead of the form");

            Restart();
            Player.Player.Click("GuestLoginButton");
            Assert.True(RunUntil(() => CrashReports().Count == 1), "crash pack uploaded");

            JSONObject crash = new JSONObject(CrashReports()[0]);
            Assert.Equal("in.sendcrash", crash["type"].str);
            // The pack is nested JSON: the typed text goes into message, while the connection ids
            // and the client log sit under crash.
            Assert.Contains("the deck builder froze", crash["message"].str);
            Assert.Equal("c1", crash["crash"]["connection_ids"][0].str);
            Assert.NotEmpty(crash["crash"]["client_log"].str);
            // Once uploaded, the stored analytics preferences record the pack as sent.
            Assert.True(RunUntil(() => Assets.Scripts.Serialization.CustomPlayerPrefs.GetString("analytics", "").Contains("\"sent\":true")), "pack marked sent");
        }
    
        [Fact]
        public void SessionNumberOfTheAnalyticsCountsTheLaunches()
        {
            SignInAsGuest();
            // The first launch counts as session 0.
            Assert.Equal(0, Queued("process_start_client").Single().Properties["session_number"]);

            Restart();
            Player.Player.Click("GuestLoginButton");
            Assert.True(RunUntil(() => Queued("process_start_client").Count == 2));

            // Queued spans both launches because the analytics queue survives Restart. Entry 0 is
            // the first launch with 0, and entry 1 is the relaunch with 1.
            Assert.Equal(1, Queued("process_start_client")[1].Properties["session_number"]);
        }

        [Fact]
        public void ConsoleSendmCommandSendsTheTypedJsonOnTheMainSocket()
        {
            SignInAsGuest();
            int before = Sent("in.getfriends").Count;

            // ExecuteCommand returns the echoed JSON with a trailing space. The message itself
            // goes out on the main socket a few steps later.
            string shown = Assets.Scripts.Console.ConsoleCommandsRepository.Instance.ExecuteCommand("sendm {\"type\": \"in.getfriends\"}");

            Assert.Equal("{\"type\": \"in.getfriends\"} ", shown);
            Assert.True(RunUntil(() => Sent("in.getfriends").Count == before + 1, 10f));
        }

        [Fact]
        public void ConsoleCommandThatThrowsIsLoggedAndThePlayerGoesOn()
        {
            SignInAsGuest();
            var exceptions = new List<string>();
            // Only entries of type Exception are kept, so ordinary log output cannot satisfy the
            // assertion.
            Action<LogType, string> record = (type, text) => { if (type == LogType.Exception) exceptions.Add(text); };
            Debug.LogWritten += record;

            Player.Player.Execute("console jsonm {\"type\":\"nosuchtype\"}");

            Debug.LogWritten -= record;
            // The unknown message type surfaces as a logged KeyNotFoundException instead of
            // escaping Execute.
            Assert.Contains(exceptions, e => e.Contains("KeyNotFoundException"));
        }

        [Fact]
        public void DebugLobbyWindowPollsTheOnlinePlayersWhenEnabled()
        {
            OnHomeScreen();
            int before = Sent("in.getonline").Count;

            GUIPopups.Instance.LobbyEnabled = true;

            Assert.True(RunUntil(() => Sent("in.getonline").Count > before, 10f));
            // A second request beyond the first shows the window keeps polling rather than asking
            // once.
            Assert.True(RunUntil(() => Sent("in.getonline").Count > before + 1, 10f), "polled again");
        }

        [Fact]
        public void VersionLabelShowsTheVersion()
        {
            var label = new GameObject("VersionLabel").AddComponent<TMPro.TextMeshPro>();
            label.gameObject.AddComponent<Assets.Scripts.VersionController>();

            // One engine step lets VersionController write into the TextMeshPro component on its
            // own object.
            EngineLoop.Step();

            Assert.Equal("Current version: " + Assets.Scripts.Launchie.LaunchieSettings.Instance.FullVersion, label.text);
        }

        [Fact]
        public void TimeScalerChangerSetsTheGameSpeed()
        {
            var changer = new GameObject("TimeScaler").AddComponent<TimeScalerChanger>();
            changer.TimeScale = 3f;

            // The changer applies its TimeScale to the global Time.timeScale during the step.
            EngineLoop.Step();

            Assert.Equal(3f, Time.timeScale);
        }
    
        [Fact]
        public void CraftingACardQueuesTheCraftEventWithTheCard()
        {
            SignInAsGuest();
            Player.Player.Click("_decksButton");
            Assert.True(RunUntil(() => ActiveScene == "DeckBuilderScene" && Assets.Scripts.UI.SceneContollers.DeckBuilder.DeckManager.HasInstance()));
            // This toggle switches the deck builder into crafting mode before the craft is
            // started.
            Player.Player.Click("FusionButtonToggle");
            // The first card the player owns at least once is picked from the cached
            // available-cards response.
            CompressedCard card = ((AvailableCards)SimpleSingleton<GlobalManager>.Instance.Requests["out.availablecards"]).CardsList.First(c => c.CountInUserCollection > 0);
            var utils = new Assets.Scripts.Game.DeckBuilder.DispersionUtils(Assets.Dependencies.GlobalRoot.Instance.EventsManager);

            System.Collections.IEnumerator craft = utils.CreateCoroutine(card, c => Nothing());
            // Draining the enumerator with MoveNext runs the whole craft at once, without any
            // coroutine runner.
            while (craft.MoveNext())
            {
            }

            Assert.True(RunUntil(() => Queued("craft_card_client").Count == 1, 10f));
            Assert.Equal(card.StringId, Queued("craft_card_client")[0].Properties["card_id"]);
            // The event carries the card's string id and its create cost.
            Assert.Equal(card.CreateCost, Queued("craft_card_client")[0].Properties["craft_cost"]);
        }

        /// <summary>
        /// Empty callback routine, so the craft has no follow-up work.
        /// </summary>
        private static System.Collections.IEnumerator Nothing()
        {
            yield break;
        }
    
        [Fact]
        public void StarterPackTesterOpensTheRewardPopupWithItsRewards()
        {
            OnHomeScreen();

            new GameObject("Tester").AddComponent<Assets.Scripts.Popups.Store.StarterPackPopupTester>();

            // Adding the tester component alone is enough to open the reward popup.
            Assert.True(RunUntil(() => Object.FindObjectOfType<StartPackBoughtPopup>() != null, 5f));
            var storage = Assets.Scripts.Game.UserStateModification.UserStateModificationItemsStorage.Instance;
            Assert.True(storage.HasItems());
            // The queued rewards come through the modification storage, and the next item is a DLC
            // rewards item.
            Assert.IsType<Assets.Scripts.Game.UserStateModification.DLCRewardsModificationItem>(storage.GetNextItem());
        }
    }
}
