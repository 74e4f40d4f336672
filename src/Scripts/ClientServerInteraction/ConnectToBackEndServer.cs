/*
 * Logs in with a platform auth ticket in a coroutine started by Connect. It checks a lock endpoint
 * for maintenance and waits for the ticket, which it saves in player prefs. It then posts the
 * ticket with the version and platform to the authorization endpoint and stores the returned
 * session id in GlobalManager's prefs. Failures end in a popup that quits the application on
 * close, or in HandleRC. A Logout event resets the flags so the next Connect runs again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;

using UnityEngine;
using Assets.Scripts.Engine;
using Assets.Scripts.UI.SceneContollers;
using Assets.Scripts.Serialization;
using Assets.Plugins;
using Assets.Scripts.UI.Common;
using Assets.Scripts.Popups;
using Assets.Scripts.AssetManagement;
using Assets.Scripts.Log;
using Assets.Scripts.Game;
using Assets.Scripts.Steam;
using Assets.Scripts.Analytics;
using Assets.Scripts.Launchie;
using Assets.Scripts.Localization;
using Assets.Scripts.UI.SceneContollers.Authorization;
using Assets.Scripts.Events;
using Assets.Dependencies;

namespace Assets.Scripts.ClientServerInteraction
{
	public class ConnectToBackEndServer : UnitySingleton<ConnectToBackEndServer>
	{
		public bool InProgress { get; private set; } 
		public const string STEAM_AUTH_TOKEN_KEY = "steam_token";
		/// <summary>
		/// Set once the coroutine reaches a final outcome, either maintenance or any authorization
		/// answer, so later Connect calls only clear InProgress until Init resets it.
		/// </summary>
		private bool _alreadyLoaded = false;

		protected override void LateAwake() {
			base.LateAwake();
			DontDestroyAfterLogout();
			Init();

			GlobalRoot.Instance.EventsManager.Subscribe(EventTypes.Logout, OnNewSession);
		}

		private void Init()
		{
			_alreadyLoaded = false;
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

		public IEnumerator LoginCoroutine()
		{
			if (_alreadyLoaded)
			{
				InProgress = false;
				yield break;
			}

			// Check if game is locked
			if (!PrefsManager.Instance.DisableLock)
			{
				// A lock request that errors, or an answer without an rc field, lets login
				// proceed; only a nonzero rc blocks it.
				var lockRequest = new WWW(ClientServerConst.LOCK_URL);
				yield return lockRequest;

				if (string.IsNullOrEmpty(lockRequest.error))
				{
					var lockResponse = new JSONObject(lockRequest.text);
					int rcLock = 0;
					if (lockResponse.HasField("rc"))
					{
						rcLock = (int)lockResponse["rc"].n;
						if (rcLock != 0)
						{
							_alreadyLoaded = true;

							var popup = SimpleSingleton<PopupController>.Instance.ShowInvalidLoginPopup().GetComponent<InformationPopup>();
							popup.CloseEvent += Application.Quit;
							popup.SetContentText(Strings.Instance.GetString("maintenance_start_game_error"));
							yield break;
						}
					}
				}
			}

			yield return null;

			string authToken = null;
			// The callback may run on a later frame, so the loop below polls this flag once per
			// frame until it fires.
			bool inProgress = true;
			// A failed request answers with a null token, which ends the wait as well.
			SteamAuthTicketReceiver.Instance.RequestAuthTicket(token =>
			{
				authToken = token;
				inProgress = false;
			});

			while (inProgress)
			{
				yield return null;
			}

			// A failed ticket request shows the connection error.
			if (authToken == null)
			{
				var popup = SimpleSingleton<PopupController>.Instance.ShowInvalidLoginPopup().GetComponent<InformationPopup>();
				popup.CloseEvent += Application.Quit;
				popup.SetContentText(Strings.Instance.GetString("sorry_connection_problems"));
				yield break;
			}

			CustomPlayerPrefs.SetString(STEAM_AUTH_TOKEN_KEY, authToken);
			CustomPlayerPrefs.Save();

			//Отправляем запрос авторизации клиента
			var sid = string.Empty;
			var form = new WWWForm();
			form.AddField("ticket", authToken);
			form.AddField("version", LaunchieSettings.Instance.FullVersion);
			form.AddField("platform", Application.platform + string.Empty);

			var www = new WWW(ClientServerConst.AUTHORIZATION_URL, form);
			yield return www;

			// Starts at -1 so that a network error, or an answer without rc, is treated as a
			// failure below.
			int rc = -1;
			var wwwError = false;
			if (string.IsNullOrEmpty(www.error))
			{
				ScLogger.I("Authorization response received", ScLogger.ModuleType.MainSocket);
				var answer = new JSONObject(www.text);
				if (answer.HasField("sid"))
				{
					sid = answer["sid"].str;
				}

				if (answer.HasField("rc"))
				{
					rc = (int)answer["rc"].n;
				}
			}
			else
			{
				wwwError = true;
				ScLogger.E(ClientServerConst.AUTHORIZATION_URL + "\n" + www.error, ScLogger.ModuleType.MainSocket);
			}

			// Written even when empty, which replaces any session id saved by an earlier login.
			GlobalManager.Instance.Prefs.Sid = sid;
			GlobalManager.Instance.SavePrefs();

			// Success needs both a non-empty sid and rc 0; otherwise InProgress stays set and the
			// code goes to HandleRC.
			if (string.IsNullOrEmpty(sid) || rc != 0)
			{
				ConnectToBackEndServerTools.HandleRC(rc, true);
			}
			else
			{
				InProgress = false;
			}

			// Reached after success or after HandleRC. A null ticket returns earlier and leaves
			// the flag unset, so a later Connect runs the whole sequence again.
			_alreadyLoaded = true;
		}
	}
}
