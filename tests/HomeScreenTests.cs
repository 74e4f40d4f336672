/*
 * Checks the home screen from a signed-in guest: the first-visit missions popup, the settings
 * popup's language, graphics, toggles and account parts, the rating form, notices, news, music and
 * the data taken at sign-in. Tests click objects by name. They then check client singletons, saved
 * prefs, the messages the server received (Sent) and the server's account state. OnHomeScreen and
 * OpenSettings bring the screen to a known state first. Uid maps the client's signed-in name to
 * the server account.
 */
using System.Text.Json.Nodes;
using Assets.Plugins;
using Assets.Scripts;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game;
using Assets.Scripts.Localization;
using Assets.Scripts.Missions.NewMissions;
using Assets.Scripts.Popups;
using Assets.Scripts.Popups.SecuredAccount;
using Assets.Scripts.ScreenHelpers;
using Assets.Scripts.Serialization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>The home screen's first-visit popup, the settings' language, graphics, toggles and account parts, rating.</summary>
    public class HomeScreenTests : ClientTest
    {
        /// <summary>Signs in and closes the new missions popup with its close button.</summary>
        private void OnHomeScreen()
        {
            SignInAsGuest();
            // The missions popup can take up to ten seconds to appear on the first visit, so the
            // test waits for it before clicking its close button.
            Assert.True(RunUntil(() => Object.FindObjectOfType<NewMissionsListPopup>() != null, 10f));
            Player.Player.Click("CloseButton");
            // One step lets the close take effect before the test goes on.
            EngineLoop.Step();
        }

        private static SettingsPopupController OpenSettings()
        {
            Player.Player.Click("_optionsButton");
            Player.Player.Click("OptionsButton");
            Assert.True(RunUntil(() => Object.FindObjectOfType<SettingsPopupController>() != null, 5f));
            return Object.FindObjectOfType<SettingsPopupController>();
        }

        private string Uid()
        {
            // The client's user name is matched against the server's accounts; Single() throws
            // unless exactly one account has that name.
            string name = ((Assets.Scripts.Game.Data.UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"]).Name;
            return Server.State.Accounts.Single(a => a.Name == name).Uid;
        }

        [Fact]
        public void NewMissionsPopupClosesFromItsButtonAndTheQuestsAreSentAsSeen()
        {
            OnHomeScreen();

            Assert.Null(Object.FindObjectOfType<NewMissionsListPopup>());
            // Closing the popup has to report the quests as seen exactly once.
            Assert.True(RunUntil(() => Sent("in.seen_quests").Count == 1, 5f));
        }

        [Fact]
        public void ChosenLanguageAsksForANewSessionThatSignsInWithIt()
        {
            OnHomeScreen();
            OpenSettings();

            // One step right from the current locale lands on "ru", as the next check shows.
            Player.Player.Click("RightLocaleArrow");
            Player.Player.Click("LanguageApplyButton");
            Assert.NotNull(Object.FindObjectOfType<NewSessionPopup>());
            // The choice is saved to prefs before the restart, while CurrentLocale changes only
            // after the new session.
            Assert.Equal("ru", SimpleSingleton<LocalePrefs>.Instance.CurrentLocaleFromPrefs);

            Player.Player.Click("RestartButton");
            // The restart sets one-session autologin, so the new session signs in without the
            // sign-in screen.
            Assert.True(SimpleSingleton<AutologinSettings>.Instance.OneSessionAutologin);
            // The client passes back through the splash scene before reaching home again.
            Assert.True(RunUntil(() => ActiveScene == "SplashScene", 10f));
            Assert.True(RunUntil(() => ActiveScene == "HomeScene", 30f));
            Assert.Equal("ru", SimpleSingleton<LocalePrefs>.Instance.CurrentLocale);
        }

        [Fact]
        public void AppliedQualityAndScreenModeAreSetAndSaved()
        {
            OnHomeScreen();
            // The quality level before any change; the left arrow should lower it by exactly one.
            int quality = QualitySettings.GetQualityLevel();
            OpenSettings();

            Player.Player.Click("LeftQualityArrow");
            Player.Player.Click("RightScreenModeArrow");
            Player.Player.Click("QualityApplyButton");

            Assert.Equal(quality - 1, QualitySettings.GetQualityLevel());
            Assert.True(Screen.fullScreen);
            // The screen mode is saved as the enum's integer under "screen_mode".
            Assert.Equal((int)ScreenMode.FullScreen, CustomPlayerPrefs.GetInt("screen_mode"));
            Assert.Null(Object.FindObjectOfType<SettingsPopupController>());
        }

        [Fact]
        public void SettingsTogglesAreSaved()
        {
            OnHomeScreen();
            OpenSettings();

            Player.Player.Click("LogToggle");
            Player.Player.Click("ReplayToggle");
            Player.Player.Click("EmotesToggle");
            Player.Player.Click("EnableNotifications");
            Player.Player.Click("_dynamicPlanetToggle");

            PrefsManager prefs = UnitySingleton<PrefsManager>.Instance;
            // One click on each toggle turns all four prefs on.
            Assert.Equal(new[] { true, true, true, true }, new[] { prefs.LogEnabled, prefs.ReplayEnabled, prefs.EmotesBlocked, prefs.DynamicPlanet });
            Assert.Equal(1, PlayerPrefs.GetInt("dev_EmotesBlocked"));
            // The notifications toggle works the other way: one click turns notifications off.
            Assert.False(UnitySingleton<AppWindowExpandChecker>.Instance.ShowNotifications);
        }

        [Fact]
        public void AccountSectionShowsTheNameAndAGuestConvertsToASecuredAccount()
        {
            OnHomeScreen();
            OpenSettings();
            // One step lets the account section fill in its name before it is read.
            EngineLoop.Step();

            Assert.Equal(Server.State.FindByUid(Uid()).Name, Find("_account_changeNameText").GetComponent<Text>().text);
            Player.Player.Click("ConvertAccountButton");

            Assert.NotNull(Object.FindObjectOfType<RegisterUserByEmailPopup>());
        }

        [Fact]
        public void RateFormPushedByTheServerIsLeftOnAPlatformWithoutReviewsAndTheFormSendsTheChosenStars()
        {
            OnHomeScreen();

            // The desktop build's platform (OtherPlatformDefines) offers no review, so the push queues nothing.
            Server.State.Push(Uid(), new JsonObject { ["type"] = "out.showrateform" });
            // RunUntil runs the full five seconds here and has to return false.
            Assert.False(RunUntil(() => Object.FindObjectOfType<RateMePopup>() != null, 5f));

            // The popup is opened straight from the PopupController so the form itself can be
            // tested.
            SimpleSingleton<PopupController>.Instance.ShowRateMePopup();
            Player.Player.Click("Star4");
            Player.Player.Click("_okayButton");

            Assert.True(RunUntil(() => Sent("in.rategame").Count == 1, 10f));
            // Star4 gives the score 4 in the "in.rategame" message.
            Assert.Equal(4, (int)Sent("in.rategame").Single().Json!["score"]!);
            Assert.Null(Object.FindObjectOfType<RateMePopup>());
        }

        [Fact]
        public void ARowOfTheNotificationCenterOpensItsNoticeAndMarksItRead()
        {
            OnHomeScreen();
            Player.Player.Click("Notification(Clone)");
            // WaitFor returns the notice row once it exists, so its fade can be read after the
            // click.
            Assets.Scripts.Game.Friends.NotificationItem row = Player.Player.WaitFor("NotificationSystemPrefab(Clone)").GetComponent<Assets.Scripts.Game.Friends.NotificationItem>();

            Player.Player.Click("NotificationSystemPrefab(Clone)");

            Assert.NotNull(Object.FindObjectOfType<ShowFullMessagePopup>());
            Assert.True(RunUntil(() => Sent("in.readnotice").Count == 1, 10f));
            // An alpha of 0.6 marks the row as read.
            Assert.Equal(0.6f, row.Group.alpha);
            Player.Player.Click("SystemMessagePopup(Clone)/CloseButton");
            Assert.Null(Object.FindObjectOfType<ShowFullMessagePopup>());
        }

        [Fact]
        public void TheServersNewsIsListedAndOpeningItMarksItRead()
        {
            OnHomeScreen();

            // Waits until a news element exists and has its notification bound, because the title
            // is read from it next.
            Assert.True(RunUntil(() => Object.FindObjectOfType<NewsElement>() != null && Object.FindObjectOfType<NewsElement>().Notification != null, 10f));
            Assert.Equal("Season 3 has begun: new ranks and rewards", Object.FindObjectOfType<NewsElement>().TitleText.text);
            EngineLoop.Step();
            Player.Player.Click("NewsPrefab2(Clone)");

            Assert.NotNull(Object.FindObjectOfType<ShowFullMessagePopup>());
            Assert.True(RunUntil(() => Sent("in.readnotice").Count == 1, 10f));
            // Single() requires exactly one news item on the server account, and its "read" flag
            // has to be true.
            Assert.True((bool)Server.State.FindByUid(Uid()).Notifications.Single(n => (bool?)n["is_news"] == true)["read"]!);
            var opened = new List<string>();
            // Opening a link is seen through the log line that starts with "OpenURL: ".
            Debug.LogWritten += (type, text) => { if (text.StartsWith("OpenURL: ")) opened.Add(text); };
            Player.Player.Click("_browserButton");
            // The browser button has to log exactly one opened link, the news item's.
            Assert.Equal("OpenURL: http://news.example/season-3", Assert.Single(opened));
            Player.Player.Click("SystemMessagePopup(Clone)/CloseButton");
            Assert.Null(Object.FindObjectOfType<ShowFullMessagePopup>());
        }

        [Fact]
        public void TheServersNoticesScrollByInTheBannerAfterSigningIn()
        {
            OnHomeScreen();

            InstantNotificationMessage banner = Object.FindObjectOfType<InstantNotificationMessage>();
            // The banner has to show the server's notice text, within thirty seconds.
            Assert.True(RunUntil(() => banner.Animator.gameObject.activeSelf && banner.message.text == "Servers restart for maintenance at 04:00 UTC", 30f));

            // The banner hides itself again, and the notice queue is then empty.
            Assert.True(RunUntil(() => !banner.Animator.gameObject.activeSelf, 15f));
            Assert.Empty(SimpleSingleton<InstantNotificationMessageCenter>.Instance.Notifications);
        }

        [Fact]
        public void HomeMusicPlaysAtTheMusicVolumeSetInTheSettings()
        {
            OnHomeScreen();
            AudioSource music = UnitySingleton<Assets.Scripts.Audio.MusicController>.Instance.GetComponent<AudioSource>();
            Assert.True(music.isPlaying);
            Assert.EndsWith("Home", music.clip.name);

            // Setting the slider's value directly is enough; one step applies it to the music
            // source.
            OpenSettings().MusicSlider.value = 0.3f;
            EngineLoop.Step();

            // The volume is compared to three decimal places.
            Assert.Equal(0.3f, music.volume, 3);
        }

        [Fact]
        public void ServerTranslationsAndTheCompressedCatalogueAreTakenAtSignIn()
        {
            SignInAsGuest();

            Assert.Equal("Welcome to the stand-in server", SimpleSingleton<Strings>.Instance.GetString("server_welcome"));
            Assert.Equal("News", SimpleSingleton<Strings>.Instance.GetString("server_news_title"));
            // The full translations reply is saved under persistentDataPath, named after its
            // message.
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(Application.persistentDataPath, "out.i18n.translations.full")));
            Assert.NotEmpty(Sent("in.availableobjects"));
            // The client's card list holds as many cards as the server's catalogue.
            Assert.Equal(Server.Catalogue.Cards.Count, AvailableCards.Instance.CardsList.Count);
        }
    }
}
