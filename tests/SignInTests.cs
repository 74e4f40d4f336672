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
        private const string Email = "pilot@mail.test";
        private const string Password = "secret-pass";

        private static string TextOf(string name)
        {
            return Find(name).GetComponent<Text>().text;
        }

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

            Assert.Single(Sent("in.authorization"));
            Assert.Single(Server.Received.Requests("/authorize/anonymous"));
            GameServer.Account guest = Assert.Single(Server.State.Accounts);
            Assert.Equal(guest.Uid, Sent("in.mycards").First().AccountUid);
            Assert.NotEmpty(Sent("in.availablecollections"));
        }

        [Fact]
        public void RegisteredEmailAccountSignsInAndAWrongPasswordGetsTheInvalidCredentialsError()
        {
            StartServer();
            Server.State.Create("mail", Email, "Mailer", Password, Email);
            StartClient();

            SignInWithEmail(Email, "wrong-pass");
            Assert.True(RunUntil(() => Find("ContentText") != null));
            Assert.Equal("sorry_invalid_credentials", TextOf("ContentText"));
            Player.Player.Click("CloseButton");

            SignInWithEmail(Email, Password);
            Assert.True(RunUntil(() => ActiveScene == "HomeScene"));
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

            Assert.False(Find("LoginButton").GetComponent<Button>().interactable);
            Player.Player.Click("LoginButton");
            EngineLoop.RunFor(2f);
            Assert.Empty(Server.Received.Requests("/authorize/mailservices"));
        }

        [Fact]
        public void LockedServerStopsSignInWithTheMaintenanceMessage()
        {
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

            EngineLoop.RunFor(61f);
            Assert.True(RunUntil(() => Sent("in.ping").Count == 1, 5f));

            Server.State.Sockets[uid].DropAsync().Wait();
            Assert.True(RunUntil(() => Sent("in.authorization").Count == 2));
            Assert.NotEmpty(Server.Received.Requests("/lock"));
        }

        [Fact]
        public void ServerRequestedReconnectIsAnsweredOnTheMainSocket()
        {
            SignInAsGuest();

            Server.State.Push(Server.State.Accounts[0].Uid, new System.Text.Json.Nodes.JsonObject { ["type"] = "event.server.socket.main.reconnect" });

            Assert.True(RunUntil(() => Sent("in.server.socket.main.reconnect").Count == 1));
        }

        [Fact]
        public void UpdateRequiredAtAuthorizationShowsTheMessageAndItsButtonQuits()
        {
            StartServer();
            Server.State.AuthorizationRc = 9;
            StartClient();
            Assert.True(RunUntil(() => Find("GuestLoginButton") != null));
            Player.Player.Click("GuestLoginButton");

            Assert.True(RunUntil(() => Find("MessageText") != null && Find("MessageText").GetComponent<Text>().text == "update_required"));
            Player.Player.Click("CloseButton");
            Assert.True(EngineLoop.QuitRequested);
        }

        [Fact]
        public void LogoutFromTheOptionsReturnsToTheSignInScreen()
        {
            SignInAsGuest();

            Player.Player.Click("_optionsButton");
            Player.Player.Click("LogoutButton");
            Player.Player.Click("LogoutExdendedNode");

            Assert.True(RunUntil(() => Find("GuestLoginButton") != null));
            Assert.Equal(string.Empty, SimpleSingleton<GlobalManager>.Instance.Prefs.Sid);
            Assert.True(UnityEngine.SceneManagement.SceneManager.GetSceneByName("AuthorizationScene").isLoaded);
        }
    }
}
