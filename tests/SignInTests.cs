/*
 * Tests each way of signing in against the test server: guest, e-mail and password, registration,
 * merging with Steam, password recovery, a fake developer login and the fallback of the mobile
 * connector. It also tests the failures of a locked server, a malformed e-mail, a wrong password
 * and a required update. Some tests use SignInAsGuest. Others start the server and the client
 * separately, so that server state (accounts, the lock, the authorization code) and PlayerPrefs
 * can be set before the client starts. Each test drives the UI with typed text and clicks, then
 * checks the requests the server received, the messages sent and the prefs the client stored.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The connection and every way of signing in.</summary>
    public class SignInTests : ClientTest
    {
        /// <summary>
        /// Used both to create accounts in the server's state and to type into the sign-in fields,
        /// so the two always match.
        /// </summary>
        private const string Email = "pilot@mail.test";
        private const string Password = "secret-pass";

        private static string TextOf(string name)
        {
            return Find(name).GetComponent<Text>().text;
        }

        /// <summary>
        /// Only submits the form; each caller waits for its own result, which is either an error
        /// popup or the home scene.
        /// </summary>
        private void SignInWithEmail(string email, string password)
        {
            Assert.True(RunUntil(() => Find("Login") != null), "sign-in screen");
            Player.Player.Execute("type Login " + email);
            Player.Player.Execute("type Password " + password);
            Player.Player.Click("LoginButton");
        }

        [Fact]
        public void GuestColdStartSignsInLoadsThePlayersDataAndOpensTheHomeScreen()
        {
            SignInAsGuest();

            // Single also shows that no second attempt was made, over the socket or over the
            // /authorize/anonymous request.
            Assert.Single(Sent("in.authorization"));
            Assert.Single(Server.Received.Requests("/authorize/anonymous"));
            // Assert.Single returns the only account, the guest just made, whose uid must be on
            // the first in.mycards request.
            GameServer.Account guest = Assert.Single(Server.State.Accounts);
            Assert.Equal(guest.Uid, Sent("in.mycards").First().AccountUid);
            Assert.NotEmpty(Sent("in.availablecollections"));
        }

        [Fact]
        public void RegisteredEmailAccountSignsInAndAWrongPasswordGetsTheInvalidCredentialsError()
        {
            StartServer();
            // The account is created after the server starts and before the client starts, so it
            // exists when the sign-in screen appears.
            Server.State.Create("mail", Email, "Mailer", Password, Email);
            StartClient();

            SignInWithEmail(Email, "wrong-pass");
            Assert.True(RunUntil(() => Find("ContentText") != null));
            // The popup's text equals the message key sorry_invalid_credentials.
            Assert.Equal("sorry_invalid_credentials", TextOf("ContentText"));
            // The error popup is closed before the second attempt.
            Player.Player.Click("CloseButton");

            SignInWithEmail(Email, Password);
            Assert.True(RunUntil(() => ActiveScene == "HomeScene"));
            // A successful e-mail sign-in stores the login in GlobalManager's prefs.
            Assert.Equal(Email, SimpleSingleton<GlobalManager>.Instance.Prefs.Login);
        }

        [Fact]
        public void MalformedEmailLeavesTheLoginButtonDisabled()
        {
            StartServer();
            StartClient();
            Assert.True(RunUntil(() => Find("Login") != null));

            Player.Player.Execute("type Login not-an-email");
            Player.Player.Execute("type Password " + Password);

            // The button stays disabled for this input; the click below then checks that nothing
            // is sent either.
            Assert.False(Find("LoginButton").GetComponent<Button>().interactable);
            Player.Player.Click("LoginButton");
            // Runs the loop for two seconds so that any request started by the click would have
            // reached the server before the check.
            EngineLoop.RunFor(2f);
            Assert.Empty(Server.Received.Requests("/authorize/mailservices"));
        }

        [Fact]
        public void LockedServerStopsSignInWithTheMaintenanceMessage()
        {
            // With the server locked, the client shows the maintenance message at start and sends
            // no in.authorization.
            StartServer(locked: true);
            StartClient();

            Assert.True(RunUntil(() => Find("ContentText") != null));
            Assert.Equal("maintenance_start_game_error", TextOf("ContentText"));
            Assert.Empty(Sent("in.authorization"));
        }
    
        [Fact]
        public void MainSocketPingsEveryMinuteAndReconnectsWhenTheServerDropsIt()
        {
            SignInAsGuest();
            string uid = Server.State.Accounts[0].Uid;

            // Advances engine time by 61 seconds, just past a minute, after which exactly one ping
            // is expected.
            EngineLoop.RunFor(61f);
            Assert.True(RunUntil(() => Sent("in.ping").Count == 1, 5f));

            // Dropping the server's socket for this uid leads the client to sign in again (a
            // second in.authorization), and the server must have seen /lock requests.
            Server.State.Sockets[uid].DropAsync().Wait();
            Assert.True(RunUntil(() => Sent("in.authorization").Count == 2));
            Assert.NotEmpty(Server.Received.Requests("/lock"));
        }

        [Fact]
        public void ServerRequestedReconnectIsAnsweredOnTheMainSocket()
        {
            SignInAsGuest();

            // The server pushes the reconnect event, and the client is expected to send the
            // matching in.server.socket.main.reconnect once.
            Server.State.Push(Server.State.Accounts[0].Uid, new System.Text.Json.Nodes.JsonObject { ["type"] = "event.server.socket.main.reconnect" });

            Assert.True(RunUntil(() => Sent("in.server.socket.main.reconnect").Count == 1));
        }

        [Fact]
        public void UpdateRequiredAtAuthorizationShowsTheMessageAndItsButtonQuits()
        {
            StartServer();
            // Set before StartClient, so the guest authorization below gets this result code.
            Server.State.AuthorizationRc = 9;
            StartClient();
            Assert.True(RunUntil(() => Find("GuestLoginButton") != null));
            Player.Player.Click("GuestLoginButton");

            Assert.True(RunUntil(() => Find("MessageText") != null && Find("MessageText").GetComponent<Text>().text == "update_required"));
            Player.Player.Click("CloseButton");
            // QuitRequested records that the close button asked the engine to quit.
            Assert.True(EngineLoop.QuitRequested);
        }

        [Fact]
        public void LogoutFromTheOptionsReturnsToTheSignInScreen()
        {
            SignInAsGuest();

            // A guest's options offer to log in to an account; only the confirmation of the button clicked shows.
            Player.Player.Click("_optionsButton");
            Player.Player.Click("LoginButton");
            Assert.Null(Find("SurrenderExdendedNode"));
            Assert.Null(Find("LogoutExdendedNode"));
            Player.Player.Click("LoginExdendedNode");

            Assert.True(RunUntil(() => Find("GuestLoginButton") != null));
            // Leaving the session empties the stored session id, and the authorization scene is
            // loaded again.
            Assert.Equal(string.Empty, SimpleSingleton<GlobalManager>.Instance.Prefs.Sid);
            Assert.True(UnityEngine.SceneManagement.SceneManager.GetSceneByName("AuthorizationScene").isLoaded);
        }
    
        [Fact]
        public void GooglePlayOffTheDeviceFailsAtOnceAndFallsBackToTheNextConnector()
        {
            StartServer();
            StartClient();
            Assert.True(RunUntil(() => Find("MobileLoginButton") != null));

            Player.Player.Click("MobileLoginButton");

            Assert.True(RunUntil(() => Find("ContentText") != null));
            // No request reaches /authorize/ggs, because the mobile connector fails on the client.
            // The selector then moves to the login and password connector, which sends one
            // /authorize/mailservices request.
            Assert.Empty(Server.Received.Requests("/authorize/ggs"));
            Assert.Single(Server.Received.Requests("/authorize/mailservices"));
            Assert.Equal(Assets.Scripts.ClientServerInteraction.ConnectorsToServer.ConnectorSelector.ConnectorType.LoginAndPasswordConnector,
                UnitySingleton<Assets.Scripts.ClientServerInteraction.ConnectorsToServer.ConnectorSelector>.Instance.CurrentConnectorType);
            Player.Player.Click("CloseButton");

            Player.Player.Click("MobileLoginButton");
            // A second click gets android_gps_unavailable.
            Assert.True(RunUntil(() => Find("ContentText") != null && TextOf("ContentText") == "android_gps_unavailable"));
        }

        [Fact]
        public void FakeLoginSignsInWithTheDeveloperLoginWithoutTheLockCheck()
        {
            StartServer(locked: true);
            // These PlayerPrefs are set before StartClient: fake auth on, mobile login off, and
            // the login name to send.
            PlayerPrefs.SetInt("dev_FakeAuth", 1);
            PlayerPrefs.SetInt("mobile_login_enabled", 0);
            PlayerPrefs.SetString("dev_FakeLogin", "Tester");
            StartClient();

            Assert.True(RunUntil(() => ActiveScene == "HomeScene"));
            // Fields holds the posted values; login carries the name from the prefs.
            Assert.Equal("Tester", Assert.Single(Server.Received.Requests("/authorize/fakesteam")).Fields["login"]);
            // The server is locked, yet no /lock request is made on this path.
            Assert.Empty(Server.Received.Requests("/lock"));
        }

        [Fact]
        public void SignInScreenRemembersTheEmailAccountForTheNextStart()
        {
            StartServer();
            Server.State.Create("mail", Email, "Mailer", Password, Email);
            StartClient();
            SignInWithEmail(Email, Password);
            Assert.True(RunUntil(() => ActiveScene == "HomeScene"));

            Restart();

            Assert.True(RunUntil(() => Find("Login") != null));
            // After Restart the login field is filled in with the stored e-mail, so the test only
            // clicks the button. The count of two then covers both sign-ins.
            Assert.Equal(Email, Find("Login").GetComponent<InputField>().text);
            Player.Player.Click("LoginButton");
            Assert.True(RunUntil(() => ActiveScene == "HomeScene"));
            Assert.Equal(2, Server.Received.Requests("/authorize/mailservices").Count);
        }

        [Fact]
        public void DeveloperGameServerChoiceIsKeptAndUsedForSignIn()
        {
            StartServer();
            Server.State.Create("mail", Email, "Mailer", Password, Email);
            // Enabling the switcher makes the GameServer combo box appear on the sign-in screen.
            PlayerPrefs.SetInt("dev_GameServerSwitcherEnabled", 1);
            StartClient();
            Assert.True(RunUntil(() => Find("GameServer") != null));
            Kender.uGUI.ComboBox servers = Find("GameServer").GetComponent<Kender.uGUI.ComboBox>();
            // The item is chosen by caption. FindIndex returns -1 if no item has that caption.
            servers.SelectedIndex = Array.FindIndex(servers.Items, i => i.Caption == "jdoe");

            SignInWithEmail(Email, Password);

            Assert.True(RunUntil(() => ActiveScene == "HomeScene"));
            // The choice is kept both in PrefsManager and in GlobalManager's prefs.
            Assert.Equal("jdoe", Assets.Plugins.PrefsManager.Instance.GameServer);
            Assert.Equal("jdoe", SimpleSingleton<GlobalManager>.Instance.Prefs.ServerName);
        }

        [Fact]
        public void RegisteringAnEmailAccountSignsInWithIt()
        {
            StartServer();
            StartClient();
            Assert.True(RunUntil(() => Find("RegistrationName") != null));
            Player.Player.Execute("type RegistrationName Newcomer");
            Player.Player.Execute("type RegistrationEmail " + Email);
            Player.Player.Execute("type RegistrationPass " + Password);
            Player.Player.Execute("type RegistrationPassConfirm " + Password);

            Player.Player.Click("CreateNewUserButton");

            Assert.True(RunUntil(() => ActiveScene == "HomeScene"));
            // FindByLogin takes the provider, here mail, and the login, which is the e-mail.
            GameServer.Account account = Server.State.FindByLogin("mail", Email);
            Assert.Equal("Newcomer", account.Name);
            Assert.Single(Server.Received.Requests("/authorize/mailservices"));
        }

        [Fact]
        public void MergingIntoSteamOpensTheSteamPageThenSignsInWithTheEmail()
        {
            StartServer();
            StartClient();
            Assert.True(RunUntil(() => Find("_steamUserEmailField") != null));
            Player.Player.Execute("type _steamUserEmailField " + Email);
            Player.Player.Execute("type _steamUserPassField " + Password);
            Player.Player.Execute("type _steamUserRetypePassField " + Password);
            var opened = new List<string>();
            // Opened pages show up as log lines that start with "OpenURL: ", and these are
            // collected so the test can assert that exactly one page was opened.
            Debug.LogWritten += (type, text) => { if (text.StartsWith("OpenURL: ")) opened.Add(text); };

            Player.Player.Click("MergeWithSteamAccountButton");
            // profiles_connected is the key of the success message, and closing it continues to
            // the home scene.
            Assert.True(RunUntil(() => Find("ContentText") != null && TextOf("ContentText") == "profiles_connected"));
            Player.Player.Click("CloseButton");

            Assert.True(RunUntil(() => ActiveScene == "HomeScene"));
            Assert.Single(opened);
            Assert.NotNull(Server.State.FindByLogin("mail", Email));
        }

        [Fact]
        public void ForgottenPasswordIsRestoredWithTheMailedCode()
        {
            StartServer();
            Server.State.Create("mail", Email, "Mailer", Password, Email);
            StartClient();
            Assert.True(RunUntil(() => Find("RestorePassButton") != null));

            Player.Player.Click("RestorePassButton");
            Assert.True(RunUntil(() => Find("EmailField") != null));
            // The code field is missing at first, which shows the popup starts at its e-mail
            // stage.
            Assert.Null(Find("CodeField"));
            Player.Player.Execute("type EmailField " + Email);
            // The code comes in the mail that the server writes to its console.
            var console = new StringWriter();
            // Console output goes to a StringWriter until the mail line and the code field show,
            // then the old writer is put back.
            TextWriter output = Console.Out;
            Console.SetOut(console);
            Player.Player.Click("SendEmailButton");
            Assert.True(RunUntil(() => console.ToString().Contains("Mail to " + Email + ": your password recovery code is ") && Find("CodeField") != null));
            Console.SetOut(output);
            // Takes the text after "recovery code is " up to the line's end, trimmed. For example,
            // "...recovery code is AB12\n" gives "AB12".
            Player.Player.Execute("type CodeField " + console.ToString().Split("recovery code is ")[1].Split('\n')[0].Trim());
            Player.Player.Execute("type Pass1Field new-secret");
            Player.Player.Execute("type Pass2Field new-secret");
            // The e-mail field is gone once the second stage shows, so its restore button is
            // addressed under Stage2.
            Assert.Null(Find("EmailField"));
            Player.Player.Click("Stage2/RestorePassButtonPanel/RestorePassButton");

            Assert.True(RunUntil(() => Find("ContentText") != null && TextOf("ContentText") == "new_pass_set"));
            // The server's account now holds the new password.
            Assert.Equal("new-secret", Server.State.FindByLogin("mail", Email).Password);
        }

        [Fact]
        public void PasswordRecoveryClosesOnItsCloseButtonOnceConfirmed()
        {
            StartServer();
            StartClient();
            Player.Player.Click("RestorePassButton");

            Player.Player.Click("RestorePasswordPopup(Clone)/CloseButton");
            // Closing asks for confirmation, and Yes removes the popup.
            Player.Player.Click("YesButton");

            Assert.Null(Find("RestorePasswordPopup(Clone)"));
        }

        [Fact]
        public void GuestAccountIsSecuredWithAnEmailAndPassword()
        {
            SignInAsGuest();
            // The registration popup is opened through PopupController directly.
            SimpleSingleton<Assets.Scripts.Popups.PopupController>.Instance.ShowRegisterUserByEmailPopup();
            Assert.True(RunUntil(() => Find("_emailField") != null));
            Player.Player.Execute("type _emailField " + Email);
            Player.Player.Execute("type _passwordField " + Password);
            Player.Player.Execute("type _secondPasswordField " + Password);

            Player.Player.Click("_createButton");

            // Waits for both the request and the popup closing.
            Assert.True(RunUntil(() => Sent("in.user.makesecureaccount").Count == 1 && Find("_emailField") == null));
            // Still a single account: the guest account was secured, and no second account was
            // created.
            GameServer.Account account = Assert.Single(Server.State.Accounts);
            Assert.Equal(Email, account.Email);
            Assert.Equal(Email, SimpleSingleton<GlobalManager>.Instance.Prefs.Login);
        }
    }
}
