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
    /// <summary>Analytics, diagnostics, logging and the developer tooling (issue 13).</summary>
    public class ToolingTests : ClientTest
    {
        /// <summary>The Infinario client lives as long as the process: only what this test queued counts.</summary>
        private readonly int _queuedBefore = Infinario.Infinario.GetInstance().QueuedEvents.Count;

        private List<Infinario.QueuedEvent> Queued(string type)
        {
            return Infinario.Infinario.GetInstance().QueuedEvents.Skip(_queuedBefore).Where(e => e.Type == type).ToList();
        }

        private Account Account
        {
            get { return Server.State.Accounts.Single(); }
        }

        private static UserState State
        {
            get { return (UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"]; }
        }

        /// <summary>Signs in and closes the new missions popup of a new player's first visit.</summary>
        private void OnHomeScreen()
        {
            SignInAsGuest();
            Assert.True(RunUntil(() => Object.FindObjectOfType<NewMissionsListPopup>() != null, 10f));
            Object.FindObjectOfType<NewMissionsListPopup>().Close();
            EngineLoop.Step();
        }

        private static SettingsPopupController OpenSettings()
        {
            Player.Player.Click("_optionsButton");
            Player.Player.Click("OptionsButton");
            Assert.True(RunUntil(() => Object.FindObjectOfType<SettingsPopupController>() != null, 5f));
            return Object.FindObjectOfType<SettingsPopupController>();
        }

        private List<string> CrashReports()
        {
            return Server.State.Accounts.SelectMany(a => a.CrashReports).ToList();
        }

        [Fact]
        public void FirstSignInQueuesTheRegistrationEventWithTheAnalytics()
        {
            SignInAsGuest();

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
            Assert.False(File.Exists(logFile));

            OpenSettings();
            Player.Player.Click("LogToggle");
            Assert.True(Assets.Plugins.PrefsManager.Instance.LogEnabled);
            Player.Player.Click("_decksButton");
            Assert.True(RunUntil(() => ActiveScene == "DeckBuilderScene"));

            string[] lines = File.ReadAllLines(logFile);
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
            Assert.Empty(Account.CrashReports);

            Restart();
            Player.Player.Click("GuestLoginButton");
            Assert.True(RunUntil(() => CrashReports().Count == 1), "crash pack uploaded");

            JSONObject crash = new JSONObject(CrashReports()[0]);
            Assert.Equal("in.sendcrash", crash["type"].str);
            Assert.Contains("the deck builder froze", crash["message"].str);
            Assert.Equal("c1", crash["crash"]["connection_ids"][0].str);
            Assert.NotEmpty(crash["crash"]["client_log"].str);
        }
    }
}
