/*
 * Logs in against the fake authorization URL in a coroutine and stores the returned session id in
 * the global prefs. Connect sets InProgress and starts LoginCoroutine. The login name comes either
 * from a persisted device key, when PrefsManager.FakeDeviceAccount is on, or from a window that
 * OnGUI draws while _drawGUI is set. The reply's sid and rc decide whether InProgress is cleared
 * or the rc goes to ConnectToBackEndServerTools.HandleRC. _alreadyLoaded makes later runs end at
 * once until a Logout event resets the flags through Init.
 */
using System;
using System.Collections;
using Assets.Dependencies;
using Assets.Plugins;
using Assets.Scripts.ClientServerInteraction;
using Assets.Scripts.Engine;
using Assets.Scripts.Events;
using Assets.Scripts.Game;
using Assets.Scripts.Localization;
using Assets.Scripts.Log;
using Assets.Scripts.Popups;
using Assets.Scripts.Serialization;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts
{
	public class FakeConnectToBackEndServer : UnitySingleton<FakeConnectToBackEndServer>
	{
		public const string STEAM_AUTH_TOKEN_KEY = "steam_token";

		/// <summary>
		/// Set after a login attempt completes, whether it succeeded or not; LoginCoroutine then
		/// exits at once until Init clears it.
		/// </summary>
		private bool _alreadyLoaded;
		/// <summary>
		/// Shared between the coroutine and OnGUI: the coroutine sets it to open the name window,
		/// and the window's button clears it.
		/// </summary>
		private bool _drawGUI;
		private string _playerName = "555";

		public bool InProgress { get; private set; }

		protected override void LateAwake()
		{
			base.LateAwake();
			DontDestroyAfterLogout();
			Init();
			// Resetting on logout lets the next Connect run a full login again.
			GlobalRoot.Instance.EventsManager.Subscribe(EventTypes.Logout, OnNewSession);
		}

		private void Init()
		{
			_alreadyLoaded = false;
			_drawGUI = false;
			InProgress = false;
		}

		private void OnNewSession(CustomObject unused)
		{
			Init();
		}

		public void Connect()
		{
			InProgress = true;
			StartCoroutine(LoginCoroutine());
		}

		/// <summary>
		/// Window callback passed to GUILayout.Window; the id argument is not read, and the text
		/// field caps the name at 20 characters.
		/// </summary>
		public void UpdatePlayerName(int id)
		{
			GUILayout.BeginVertical();
			GUILayout.Label("Player name:");
			_playerName = GUILayout.TextField(_playerName, 20);
			if (GUILayout.Button("set", GUILayout.Height(150)))
			{
				_drawGUI = false;
			}
			GUILayout.EndVertical();
		}

		public void OnGUI()
		{
		    if (_drawGUI)
			    GUILayout.Window(45, new Rect(Screen.width / 4, Screen.height / 4, Screen.width / 2, Screen.height / 2),
                    UpdatePlayerName, "Fake authorization");
		}

		private void ShowErrorPopup()
		{
			InformationPopup popup = PopupController.Instance.ShowInvalidLoginPopup()
				.GetComponent<InformationPopup>();
			popup.CloseEvent += Application.Quit;
			popup.SetContentText(Strings.Instance.GetString("sorry_connection_problems"));
		}

		public IEnumerator LoginCoroutine()
		{
			if (_alreadyLoaded)
			{
				InProgress = false;
			    yield break;
			}

		    yield return null;

		    if ( PrefsManager.Instance.FakeDeviceAccount)
		    {
				const string fakeDeviceAccountKey = "fake_device_account_key";
			    if (CustomPlayerPrefs.HasKey(fakeDeviceAccountKey))
			    {
				    _playerName = CustomPlayerPrefs.GetString(fakeDeviceAccountKey);
			    }
			    else
			    {
				    // The device id, a new GUID and the current ticks are joined and persisted, so
				    // later runs on this device reuse the same name.
				    _playerName = SystemInfo.deviceUniqueIdentifier + Guid.NewGuid() + DateTime.Now.Ticks;
					CustomPlayerPrefs.SetString(fakeDeviceAccountKey, _playerName);
				}

		    }
		    else
		    {
				// The loop below yields every frame until the "set" button in UpdatePlayerName
				// clears the flag.
				_drawGUI = true;
				while (_drawGUI) yield return null;
		    }

			var sid = string.Empty;

			WWWForm form = new WWWForm();
			form.AddField("login", _playerName);
			form.AddField("password", "FAKE_AUTH_PASSWORD_PLACEHOLDER");
		    if (PrefsManager.Instance.FakeDeviceAccount)
		    {
                form.AddField("first_name", "Player " + UnityEngine.Random.Range(0, 100000));
		    }

			var www = new WWW(ClientServerConst.FAKE_AUTHORIZATION_URL, form);
			yield return www;

			// Stays -1 when the request fails or the reply lacks an "rc" field, which routes
			// control to HandleRC.
			var rc = -1;
			bool wwwError = false;
			if (string.IsNullOrEmpty(www.error))
			{
				ScLogger.I(www.text, ScLogger.ModuleType.MainSocket);

				var answer = new JSONObject(www.text);
				if (answer.HasField("sid")) sid = answer["sid"].str;
				if (answer.HasField("rc")) rc = (int)answer["rc"].n;
			}
			else
			{
				wwwError = true;
				ScLogger.E(ClientServerConst.FAKE_AUTHORIZATION_URL + "\n" + www.error, ScLogger.ModuleType.MainSocket);
			}

			// Saved on every path, so a failed login replaces any earlier stored sid.
			GlobalManager.Instance.Prefs.Sid = sid;
			GlobalManager.Instance.SavePrefs();

			// Success needs both a non-empty sid and rc 0; for example, sid "abc" with rc 2 still
			// goes to HandleRC, and InProgress stays true.
			if (string.IsNullOrEmpty(sid) || rc != 0)
			{
				ConnectToBackEndServerTools.HandleRC(rc, true);
			}
			else
			{
				InProgress = false;
			}

			// Set on both the success and failure paths.
			_alreadyLoaded = true;
		}
	}
}
