using GameServer;
using Microsoft.Extensions.Logging;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A test of a job as the player runs it: the launcher scene starts the client, which talks to the server
    /// stand-in (when the test starts one) through the GAME_SERVER setting.
    /// </summary>
    public abstract class ClientTest : GameTest
    {
        protected GameServerHost Server;

        protected void StartServer(bool locked = false)
        {
            Server = GameServerHost.Start(0, locked, LogLevel.Warning);
            EngineLoop.GameServer = Server.Address.ToString();
        }

        /// <summary>Points the client at a port of this machine where nothing listens.</summary>
        protected void NoServer()
        {
            var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            EngineLoop.GameServer = "http://127.0.0.1:" + port + "/";
        }

        protected static void StartClient()
        {
            Player.Player.Start();
        }

        /// <summary>Starts the server and the client and signs in as a guest, as a new player does; ends on the home screen.</summary>
        protected void SignInAsGuest()
        {
            StartServer();
            StartClient();
            Assert.True(RunUntil(() => Find("GuestLoginButton") != null), "sign-in screen");
            Player.Player.Click("GuestLoginButton");
            Assert.True(RunUntil(() => ActiveScene == "HomeScene"), "home screen");
        }

        /// <summary>Quits and starts the client again on the same data folder, as a player restarting the game.</summary>
        protected static void Restart()
        {
            EngineLoop.Quit();
            EngineLoop.Reset();
            ResetGameStatics();
            StartClient();
        }

        /// <summary>The messages of a type that the server received on its sockets.</summary>
        protected List<Received> Sent(string type)
        {
            return Server.Received.Messages(type).ToList();
        }

        protected static bool RunUntil(Func<bool> condition, float seconds = 60f)
        {
            return EngineLoop.RunUntil(condition, seconds);
        }

        /// <summary>A drag from one board object to another, as the player's drag does.</summary>
        protected static void DragOnto(GameObject source, GameObject target)
        {
            Input.PointAt(source);
            Input.Press(KeyCode.Mouse0, false);
            for (int i = 0; i < 4; i++)
            {
                EngineLoop.Step();
            }
            Input.PointAt(target);
            EngineLoop.Step();
            Input.Release(KeyCode.Mouse0);
            EngineLoop.Step();
            Input.PointAt(null);
        }

        /// <summary>The exception traces that the client logs from now on (the test's end stops the recording).</summary>
        protected List<string> RecordExceptions()
        {
            var exceptions = new List<string>();
            _recorder = (type, text) => { if (type == LogType.Exception) exceptions.Add(text); };
            Debug.LogWritten += _recorder;
            return exceptions;
        }

        private Action<LogType, string> _recorder;

        protected static GameObject Find(string name)
        {
            return Player.Player.Find(name);
        }

        protected static string ActiveScene
        {
            get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; }
        }

        public override void Dispose()
        {
            base.Dispose();
            Debug.LogWritten -= _recorder;
            Server?.Dispose();
            EngineLoop.GameServer = null;
        }
    }
}
