/*
 * Tests that the client can start a second session within one run. One test signs the guest out
 * and signs in with another account's e-mail and password. The other restarts the server on the
 * same port and makes a new guest sign-in. Both tests start from OnHomeScreen, which signs in as a
 * guest and closes the popup listing new missions so that later clicks reach the home screen. The
 * tests then drive the UI through Player and poll with RunUntil until the expected scene, text or
 * sent message shows.
 */
using Assets.Scripts.Missions.NewMissions;
using Assets.Scripts.Popups;
using Microsoft.Extensions.Logging;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>A second session in the same run: after a logout, and after the server was away.</summary>
    public class SessionTests : ClientTest
    {
        private static string TextOf(string name)
        {
            // Find's result is used without a check, so the named object must exist already;
            // callers wait for it with RunUntil first.
            return Find(name).GetComponent<Text>().text;
        }

        /// <summary>Signs in as a guest and closes the new missions popup.</summary>
        private void OnHomeScreen()
        {
            SignInAsGuest();
            // Waits up to 10 seconds for the new missions popup of a first visit; closing it
            // uncovers the home screen's buttons.
            Assert.True(RunUntil(() => Object.FindObjectOfType<NewMissionsListPopup>() != null, 10f));
            Player.Player.Click("CloseButton");
        }

        [Fact]
        public void AfterLogoutAnotherAccountSignsInAndTheHomeScreenShowsItsData()
        {
            OnHomeScreen();
            // The second account is written straight into the server's state with a known
            // password. Its credits are set to 777 so the home screen's money text can be told
            // apart from the guest's.
            GameServer.Account mailer = Server.State.Create("mail", "mailer@mail.test", "Mailer", "secret-pass", "mailer@mail.test");
            mailer.Money["credits"] = 777;

            // Options, then the login entry, then its confirmation node: these three clicks leave
            // the guest session and bring back the sign-in screen.
            Player.Player.Click("_optionsButton");
            Player.Player.Click("LoginButton");
            Player.Player.Click("LoginExdendedNode");
            Assert.True(RunUntil(() => Find("Login") != null), "sign-in screen");
            Player.Player.Execute("type Login mailer@mail.test");
            Player.Player.Execute("type Password secret-pass");
            Player.Player.Click("LoginButton");

            Assert.True(RunUntil(() => ActiveScene == "HomeScene" && TextOf("Name") == "Mailer"), "home screen of the second account");
            Assert.Equal("777", TextOf("MoneyInfo"));
            Assert.Contains("Win 3 games", TextOf("_missionsText"));
            // The last in.dailyquests request must carry the new account's uid, which shows that
            // the home data was loaded for the second account and not the guest.
            Assert.Equal(mailer.Uid, Sent("in.dailyquests").Last().AccountUid);
            Assert.Null(Object.FindObjectOfType<DisconnectPopup>());
        }

        [Fact]
        public void ClosingTheDisconnectPopupAfterTheServerCameBackLeadsToANewSignIn()
        {
            OnHomeScreen();
            // The port is kept so that the new host listens where the client reconnects.
            int port = Server.Port;

            // Disposing the host drops the client's connection, and the client answers with its
            // disconnect popup.
            Server.Dispose();
            Assert.True(RunUntil(() => Object.FindObjectOfType<DisconnectPopup>() != null), "disconnect popup");
            Server = GameServer.GameServerHost.Start(port, false, LogLevel.Warning);
            Player.Player.Click("CloseButton");

            Assert.True(RunUntil(() => Find("GuestLoginButton") != null), "sign-in screen");
            Player.Player.Click("GuestLoginButton");
            // The test expects a single in.authorization here, although the first session also
            // sent one before the restart.
            Assert.True(RunUntil(() => ActiveScene == "HomeScene" && Sent("in.authorization").Count == 1), "signed in again");
            Assert.Equal(Server.State.Accounts[0].Name, TextOf("Name"));
            Assert.Null(Object.FindObjectOfType<DisconnectPopup>());
        }
    }
}
