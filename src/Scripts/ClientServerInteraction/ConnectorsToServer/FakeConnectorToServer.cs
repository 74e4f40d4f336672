/*
 * Logs in with a name instead of platform credentials, and is chosen when PrefsManager's FakeAuth
 * or FakeDeviceAccount is set. It skips the lock check. Before the request it either reuses or
 * creates a stored device account name, or shows an IMGUI window and waits until a name is
 * confirmed. It posts the name, a fixed password field and, for device accounts, a random first
 * name. A zero Rc with an SId ends the login, and any other result goes to HandleRC.
 */
using System.Collections;
using UnityEngine;
using Assets.Scripts.Engine;
using Assets.Scripts.Serialization;
using Assets.Plugins;
using System;

namespace Assets.Scripts.ClientServerInteraction.ConnectorsToServer
{
    public class FakeConnectorToServer : AbstractBaseConnectorToServer
    {
        private bool _drawGUI;
        /// <summary>
        /// Sent as-is if the window is confirmed without edits.
        /// </summary>
        private string _playerName = "555";

        private string AuthorizationUrl { get { return ClientServerConst.FAKE_AUTHORIZATION_URL; } }

        public override void Init(Action onLoginFailed = null)
        {
            base.Init(onLoginFailed);
            // Keeps the window hidden until PrepareForConnectCoroutine opens it.
            _drawGUI = false;
        }

        protected override IEnumerator CheckLockCoroutine()
        {
            // Makes no lock request. The base lock flag keeps its initial false, so login always
            // goes on.
            yield return 0;
        }

        protected override IEnumerator ConnectCoroutine()
        {
            return base.ConnectCoroutine();
        }

        protected override IEnumerator PrepareForConnectCoroutine()
        {
            yield return base.PrepareForConnectCoroutine();
            if (PrefsManager.Instance.FakeDeviceAccount)
            {
                // Stored in CustomPlayerPrefs, so the name generated once is reused on later runs.
                var FAKE_DEVICE_ACCOUNT_KEY = "fake_device_account_key";
                if (CustomPlayerPrefs.HasKey(FAKE_DEVICE_ACCOUNT_KEY))
                {
                    _playerName = CustomPlayerPrefs.GetString(FAKE_DEVICE_ACCOUNT_KEY);
                }
                else
                {
                    // The name joins the device identifier, a new GUID and the current tick count.
                    _playerName = SystemInfo.deviceUniqueIdentifier + System.Guid.NewGuid().ToString() + System.DateTime.Now.Ticks;
                    CustomPlayerPrefs.SetString(FAKE_DEVICE_ACCOUNT_KEY, _playerName);
                }
            }
            else
            {
                _drawGUI = true;
                // Waits one frame at a time until the button or the FakeLogin pref clears
                // _drawGUI.
                while (_drawGUI)
                {
                    yield return null;
                }
            }
        }

        protected override WWW GetWwwForMainConnectPartHelper()
        {
            WWWForm wwwForm = new WWWForm();
            wwwForm.AddField("login", _playerName);
            wwwForm.AddField("password", "FAKE_PASSWORD_PLACEHOLDER");

            if (PrefsManager.Instance.FakeDeviceAccount)
            {
                // The integer overload of Random.Range excludes the upper bound, so the number is
                // between 0 and 99999.
                wwwForm.AddField("first_name", "Player " + UnityEngine.Random.Range(0, 100000).ToString());
            }

            WWW www = new WWW(AuthorizationUrl, wwwForm);
            return www;
        }

        protected override void CheckConnectionResult()
        {
            // The base call has already set IsLoggedIn, so the loop ends after one attempt
            // whatever the result. InProgress is cleared only on success.
            base.CheckConnectionResult();
            if (!string.IsNullOrEmpty(SId) && Rc == 0)
            {
                InProgress = false;
            }
            else
            {
                ConnectToBackEndServerTools.HandleRC(Rc, true);
            }
            // Set in both cases, so LoginCoroutine returns early until Init runs again.
            AlreadyLoaded = true;
        }

        protected override string GetAuthorizationUrl()
        {
            return AuthorizationUrl;
        }

        public void OnGUI()
        {
            if (_drawGUI)
            {
                // Window id 45 is centred horizontally. On a 1920x1080 screen the rectangle is x
                // 480, y 135, width 960 and height 810.
                GUILayout.Window(45, new Rect(Screen.width / 4, Screen.height / 8, Screen.width / 2, (Screen.height * 3) / 4),
                    UpdatePlayerName, "Fake authorization");

                // A non-empty FakeLogin replaces the typed name and closes the window on the first
                // GUI pass.
                if (PrefsManager.Instance.FakeLogin != string.Empty)
                {
                    _playerName = PrefsManager.Instance.FakeLogin;
                    _drawGUI = false;
                }
            }
        }

        private void UpdatePlayerName(int id)
        {
            GUILayout.BeginVertical();
            GUILayout.Label("Player name:");
            // Input is limited to 20 characters.
            _playerName = GUILayout.TextField(_playerName, 20, GUILayout.Height(150));

            if (GUILayout.Button("set", GUILayout.Height(150)))
            {
                _drawGUI = false;
            }
            GUILayout.EndVertical();
        }
    }
}
