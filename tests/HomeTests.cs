/*
 * Drives the signed-in client through the home screen with simulated clicks, typed text and key
 * presses. It then checks both the client's own objects and the messages that reached the
 * in-process server. Most tests start from OnHomeScreen, which signs in as a guest and closes the
 * new missions popup. Several tests then open the settings popup through OpenSettings, which goes
 * by way of the options menu. Popups and server replies appear only after further engine frames,
 * so waits use RunUntil with a limit in seconds. Sent lists the client's outgoing messages of a
 * type, and LobbyText reads one field of such a message.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Missions.NewMissions;
using Assets.Scripts.Popups;
using Assets.Scripts.Serialization;
using Assets.Scripts.UI.SceneContollers.DeckBuilder;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>The home screen, its popups, the options and settings popups and the feedback popup.</summary>
    public class HomeTests : ClientTest
    {
        /// <summary>Signs in and closes the new missions popup that a new player's first visit shows over the home screen.</summary>
        private void OnHomeScreen()
        {
            SignInAsGuest();
            // The popup appears only some frames after sign-in, so the wait polls for up to 10
            // seconds before it can be closed.
            Assert.True(RunUntil(() => Object.FindObjectOfType<NewMissionsListPopup>() != null, 10f));
            Object.FindObjectOfType<NewMissionsListPopup>().Close();
            // One more frame passes after the close, before the caller's first click.
            EngineLoop.Step();
        }

        private static SettingsPopupController OpenSettings()
        {
            // Settings take two clicks: the home screen's options button opens the options menu,
            // and that menu's OptionsButton opens settings.
            Player.Player.Click("_optionsButton");
            Player.Player.Click("OptionsButton");
            // The settings popup can take several frames to appear, so the instance is returned
            // only after up to 5 seconds of polling.
            Assert.True(RunUntil(() => Object.FindObjectOfType<SettingsPopupController>() != null, 5f));
            return Object.FindObjectOfType<SettingsPopupController>();
        }

        [Fact]
        public void EscapeOnTheHomeScreenAsksBeforeQuitting()
        {
            OnHomeScreen();

            Player.Player.Execute("key Escape");
            AreYouSurePopup popup = Object.FindObjectOfType<AreYouSurePopup>();
            Assert.NotNull(popup);
            // Escape alone only shows the confirmation; the quit request is raised only once the
            // popup's YesButton is clicked.
            Assert.False(EngineLoop.QuitRequested);

            Player.Player.Click("YesButton");
            Assert.True(EngineLoop.QuitRequested);
        }

        [Fact]
        public void LoreButtonOpensTheLorePopup()
        {
            OnHomeScreen();

            Player.Player.Click("_loreButton");

            Assert.NotNull(Object.FindObjectOfType<LorePopup>());
        }

        [Fact]
        public void OptionsButtonOpensTheMenuOptionsWhoseSettingsButtonOpensSettings()
        {
            OnHomeScreen();

            Player.Player.Click("_optionsButton");
            // The options menu is found as the cloned prefab, and outside a match it has no
            // SurrenderButton.
            Assert.NotNull(Find("p_options_menu_2(Clone)"));
            Assert.Null(Find("SurrenderButton"));

            Player.Player.Click("OptionsButton");
            Assert.True(RunUntil(() => Object.FindObjectOfType<SettingsPopupController>() != null, 5f));
            // Opening settings replaces the options menu, so no OptionsPopupController remains.
            Assert.Null(Object.FindObjectOfType<OptionsPopupController>());
        }

        [Fact]
        public void SoundSliderChangeIsSaved()
        {
            OnHomeScreen();
            SettingsPopupController settings = OpenSettings();

            // The value is set on the slider directly rather than by dragging, and it must still
            // reach both the live volume and the saved preference, each checked for the same 0.25.
            settings.SoundSlider.value = 0.25f;

            Assert.Equal(0.25f, UnitySingleton<AudioEnabler>.Instance.AudioVolume);
            Assert.Equal(0.25f, CustomPlayerPrefs.GetFloat(AudioEnabler.AUDIO_VOLUME_KEY));
        }

        [Fact]
        public void ApplyingAnOpenedCardBackSendsItAndMakesItCurrent()
        {
            OnHomeScreen();
            // The account's uid is looked up on the server by the client's own user name, so the
            // stored shirt can be checked at the end.
            string uid = Server.State.Accounts.Single(a => a.Name == UserName()).Uid;
            // The promo code that opens the Terran card back, typed in the settings' special codes; the settings opened again show it.
            SettingsPopupController settings = OpenSettings();
            Player.Player.Execute("type _codes_codeInput CARDBACK");
            Player.Player.Click("CheckCodeButton");
            // The code unlocks the shirt by way of the server, so the wait lasts until
            // AvailableShirts reports the shirt as unlocked.
            Assert.True(RunUntil(() => AvailableShirts.Instance.IsUnlocked("shirt_terran"), 10f));
            Player.Player.Click("NextButton");
            settings.Close();
            OpenSettings();

            // One step right selects the newly opened back, and ShirtsApplyButton then applies it.
            Player.Player.Click("RightShirtArrow");
            Player.Player.Click("ShirtsApplyButton");

            // The applied back is checked in three places: the client's current shirt, the uid
            // field of the single in.setshirt message, and the account stored on the server.
            Assert.True(RunUntil(() => AvailableShirts.Instance.CurrentShirt == "shirt_terran", 10f));
            Assert.Equal("shirt_terran", LobbyText(Sent("in.setshirt").Single(), "uid"));
            Assert.Equal("shirt_terran", Server.State.FindByUid(uid).CurrentShirt);
        }

        [Fact]
        public void HandPrivacyChangeIsSentAndARefusedOneIsReloadedFromTheServer()
        {
            OnHomeScreen();
            SettingsPopupController settings = OpenSettings();

            // Advancing the show-hand index sends one privacy change, after which the server
            // stores 1 as the account's ShowHand.
            settings.NextShowHandIndex();
            Assert.True(RunUntil(() => Sent("in.user.changemyprivacysettings").Count == 1, 10f));
            Assert.Equal(1, Server.State.Accounts.Single(a => a.Name == UserName()).ShowHand);

            // A value the server refuses is taken back: the client asks for the stored one again.
            SimpleSingleton<PrivacySettings>.Instance.ShowHandIndex = 7;
            // Index 7 is set only on the client; the wait passes once the stored value 1 has come
            // back.
            Assert.True(RunUntil(() => SimpleSingleton<PrivacySettings>.Instance.ShowHandIndex == 1, 10f));
        }

        [Fact]
        public void FeedbackIsSentWithTheTypedText()
        {
            OnHomeScreen();

            Player.Player.Click("_sendFeedbackButton");
            // The type command writes the sentence into the field named TextField.
            Player.Player.Execute("type TextField The map is great");
            Player.Player.Click("_submitButton");

            Assert.True(RunUntil(() => Sent("in.sendfeedback").Count == 1, 10f));
            Assert.Equal("The map is great", LobbyText(Sent("in.sendfeedback").Single(), "message"));
            // After submitting, the form's TextField is gone and ThankYouBlock is shown; both are
            // asserted together.
            Assert.True(Find("ThankYouBlock") != null && Find("TextField") == null, "the thank-you view instead of the form");
        }

        [Fact]
        public void ADeployInABattlePlaysTheBackgroundEffectOfItsRule()
        {
            // This test skips OnHomeScreen and starts a bot match directly through the connection
            // handler, using the first deck of the out.availablecollections request.
            SignInAsGuest();
            var decks = (AvailableDecks)SimpleSingleton<GlobalManager>.Instance.Requests["out.availablecollections"];
            Assert.True(RunUntil(() => decks.AllDecks.Count > 0, 10f));
            UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.SearchGameWithBot(decks.AllDecks[0].Id);
            // The start hand panel being active marks that the game scene has loaded the match.
            Assert.True(RunUntil(() => ActiveScene == "GameScene" && NoSingleton<GameManager>.Instance.StartHandGameObject.activeSelf, 30f), "start hand");
            GameManager game = NoSingleton<GameManager>.Instance;
            Player.Player.Click("SelectHandButton");
            Transform hand = game.BoardGameObject.PlayerHand.transform;
            // The drag needs a started game, the player's own turn and a ter_marine in hand, so
            // the wait checks all three.
            Assert.True(RunUntil(() => game.IsStarted && game.CurrentPlayerIndex == game.PlayerIndex && hand.GetComponentsInChildren<GameCompositeCard>().Any(c => c.Card.Card.StringId == "ter_marine"), 30f), "first turn");

            // The player drags the marine onto the field; the rule of background_effect_rules fires on the deploy.
            Input.PointAt(hand.GetComponentsInChildren<GameCompositeCard>().First(c => c.Card.Card.StringId == "ter_marine").Card.gameObject);
            // The press, a 0.1 second hold, the move onto the field and the release each get their
            // own frames, so the card sees them in the order of a real drag.
            Input.Press(KeyCode.Mouse0, false);
            EngineLoop.RunFor(0.1f);
            Input.PointAt(game.BoardGameObject.PlayerHeroPanel.Field);
            EngineLoop.Step();
            Input.Release(KeyCode.Mouse0);
            EngineLoop.Step();
            Input.PointAt(null);

            // The effect counts as played once any effect under the background effects controller
            // has a name ending in bg_deploy.
            Assert.True(RunUntil(() => UnitySingleton<Assets.Scripts.Effects.BackgroundEffectsController>.Instance.GetComponentsInChildren<Assets.A_A_Test_place.Script.EffectSkeleton>().Any(e => e.name.EndsWith("bg_deploy")), 10f));
        }

        [Fact]
        public void AFriendRequestWhileTheWindowIsOutOfFocusPlaysTheAlert()
        {
            OnHomeScreen();
            // The settings popup makes the checker (its notifications toggle reads it); the alert is on by default.
            OpenSettings();
            // A second account is created on the server to send the friend request.
            GameServer.Account other = Server.State.Create("anonymous", "other-Dana", "Dana");

            // Broadcasting OnApplicationFocus with false makes the client treat its window as out
            // of focus before the request arrives.
            EngineLoop.Broadcast("OnApplicationFocus", false);
            // The request goes from the other account to the signed-in player's uid, taken from
            // the userstate request, and the call has to report success.
            Assert.True(GameServer.SocialReplies.FriendRequestFrom(Server.State, other.Uid, ((UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"]).Uid));

            // The alert counts as played once any AudioSource under AudioStorage holds a clip
            // whose name ends in sfx_background_alert.
            Assert.True(RunUntil(() => UnitySingleton<AudioStorage>.Instance.GetComponentsInChildren<AudioSource>().Any(a => a.clip != null && a.clip.name.EndsWith("sfx_background_alert")), 10f));
        }

        [Fact]
        public void TheHomeScreenShowsTheNameOfThePlayersRank()
        {
            OnHomeScreen();

            // RanksStorage's name of rank 20 (no translation here, so its key with a capital) and the rank number.
            Assert.Equal("Rank_name_20 (20)", Object.FindObjectOfType<RankInfoPanel>().Rank.text);
        }

        [Fact]
        public void TheDeckEditorShowsTheCommandersFactionIconAndTheCardArt()
        {
            SignInAsGuest();
            Player.Player.Click("_decksButton");
            Assert.True(RunUntil(() => ActiveScene == "DeckBuilderScene" && DeckManager.HasInstance(), 10f));
            Player.Player.Click("_editDeckButton");

            Deck deck = DeckManager.Instance.CurrentDeck;
            // The faction icon's sprite is named after the commander's faction in lower case.
            Assert.Equal(deck.Hero.Faction.ToLower(), Find("_faction").GetComponent<Image>().sprite.name);
            // The card checked is the first active card placed directly under CardsField; its art
            // sprite's name must end with the card's string id.
            GameCompositeCard card = Object.FindObjectsOfType<GameCompositeCard>().First(c => c.gameObject.activeInHierarchy && c.transform.parent == Find("CardsField").transform);
            Assert.EndsWith(card.Card.Card.StringId, card.Card.image.sprite.name);
        }

        private static string UserName()
        {
            // Reads the name from the userstate request object that GlobalManager holds.
            return ((UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"]).Name;
        }

        private static string LobbyText(GameServer.Received message, string key)
        {
            // Decodes the JSON value under the key with the server's own LobbyReplies.Text.
            return GameServer.LobbyReplies.Text(message.Json[key]);
        }
    }
}
