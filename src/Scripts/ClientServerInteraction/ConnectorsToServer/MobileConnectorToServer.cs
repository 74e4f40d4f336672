/*
 * Logs in through a mobile connector created in Init, which supplies the player id, extra form
 * fields and the authorization URL. Autologin does not end preparation early here. It only skips
 * loading and waiting for the authorization scene. In both cases the mobile connector's Connect
 * then runs, and preparation waits until the connector reports neither connection in progress nor
 * failure. Result handling matches the guest connector. A completed check that is not a
 * connection-problem retry disables guest login and records the mobile account as last used.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Assets.Scripts.AssetManagement;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.BackEndServerConnection;
using Assets.Scripts.Engine.ServicesConnection.Interface;
using Assets.Scripts.Game;
using Assets.Scripts.Launchie;
using Assets.Scripts.ClientServerInteraction.ConnectorsToServer.Interface;
using Assets.Scripts.Log;
using Assets.Scripts.Popups;
using Assets.Scripts.UI.SceneContollers.Authorization;

using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.ClientServerInteraction.ConnectorsToServer {
public class MobileConnectorToServer : AbstractBaseConnectorToServer
{
	private bool _autologinAttempt = true;
	private Assets.Scripts.ClientServerInteraction.ConnectorsToServer.Interface.IMobileConnector _currentMobileConnector;

	public override void Init(System.Action onLoginFailed = null) {
		base.Init(onLoginFailed);
		_autologinAttempt = true;
		// Preparation, the request builder, GetAuthorizationUrl and OnDestroy all dereference this
		// connector, so Init must run first.
		_currentMobileConnector = new AndroidMobileConnector();
		_currentMobileConnector.Init(OnLoginFailed);
	}

	void OnDestroy() {
		// Unsubscribes the connector that Init created.
		_currentMobileConnector.Unsubscribe();
	}

	protected override IEnumerator CheckLockCoroutine() {
		return base.CheckLockCoroutine();
	}

	protected override IEnumerator ConnectCoroutine() {
		return base.ConnectCoroutine();
	}

	protected override IEnumerator PrepareForConnectCoroutine() {
		yield return base.PrepareForConnectCoroutine();

		// Autologin only sets this local flag, so the connector's Connect below still runs.
		bool autologin = false;
		if (SimpleSingleton<AutologinSettings>.Instance.AutologinEnabled || SimpleSingleton<AutologinSettings>.Instance.OneSessionAutologin) {
			if (_autologinAttempt) {
				var cause = !SimpleSingleton<AutologinSettings>.Instance.AutologinEnabled ? "OneSessionAutologin" : "AutologinEnabled";
				ScLogger.I("Autologin: " + cause, ScLogger.ModuleType.Unknown);
				autologin = true;
			}
		}
		if (!autologin) {
			if (_autologinAttempt) {
				_autologinAttempt = false;
				Scene scene = SceneManager.GetSceneByName("AuthorizationScene");
				if (!scene.isLoaded) {
					SimpleSingleton<ResourceManager>.Instance.LoadScene("AuthorizationScene", LoadSceneMode.Additive);
				}
			}
			while (!SceneManager.GetSceneByName("AuthorizationScene").isLoaded) {
				yield return null;
			}
			while ((AuthorizationSceneRoot.Instance == null) || !AuthorizationSceneRoot.Instance.AuthorizationInProgress) {
				yield return null;
			}
		}

		_currentMobileConnector.Connect();

		// Connect has already been called at this point. On any platform other than Android or
		// iPhone, the failed-login callback fires immediately afterward.
		if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer) {
			Debug.Log("Fail because of the platform");
			_currentMobileConnector.CallFailedLogin();
		}

		// The wait continues while AuthFailed stays true, so preparation completes only after the
		// connector clears both flags.
		while (_currentMobileConnector.IsConnectionInProcess || _currentMobileConnector.AuthFailed) {
			yield return null;
		}

		// PlayerId is copied from the connector once it has finished.
		PlayerId = _currentMobileConnector.PlayerId;
	}

	protected override WWW GetWwwForMainConnectPartHelper() {
		Dictionary<string, string> fields = _currentMobileConnector.GetAuthorizationFields();

		WWWForm form = new WWWForm();
		form.AddField("version", SimpleSingleton<LaunchieSettings>.Instance.FullVersion);
		form.AddField("platform", Application.platform.ToString());

		// The connector's fields are added after version and platform.
		foreach (var field in fields) {
			form.AddField(field.Key, field.Value);
		}

		WWW www = new WWW(GetAuthorizationUrl(), form);
		return www;
	}

	protected override void CheckConnectionResult() {
		base.CheckConnectionResult();
		IsLoggedIn = false;
		if (AuthorizationSceneRoot.HasInstance) {
			AuthorizationSceneRoot.Instance.EndAuthorization();
		}
		if (string.IsNullOrEmpty(SId) || Rc != 0) {
			SimpleSingleton<AutologinSettings>.Instance.AutologinEnabled = false;
			if (_autologinAttempt) {
				_autologinAttempt = false;
				// On a connection problem, closing the popup re-arms autologin and calls Connect
				// again. The return skips the account flags below.
				if (ConnectToBackEndServerTools.ConnectionProblems(Rc)) {
					InformationPopup installPopup = ConnectToBackEndServerTools.HandleRC(Rc, false);
					installPopup.CloseAction = () => {
						_autologinAttempt = true;
						Connect();
					};
					return;
				} else {
					// On any other error, closing the popup reloads the authorization scene for a
					// manual retry.
					InformationPopup errorPopup = ConnectToBackEndServerTools.HandleRC(Rc, false);
					errorPopup.CloseAction = () => {
						if (!SceneManager.GetSceneByName("AuthorizationScene").isLoaded) {
							SimpleSingleton<ResourceManager>.Instance.LoadScene("AuthorizationScene", LoadSceneMode.Additive);
						}
					};
				}
			}
			else {
				ConnectToBackEndServerTools.HandleRC(Rc, false);
			}
		} else {
			InProgress = false;
			IsLoggedIn = true;
			if (AuthorizationSceneRoot.HasInstance) {
				AuthorizationSceneRoot.Instance.LoginSuccessful();
			} else {
				SimpleSingleton<GuestLoginSettings>.Instance.GuestLoginPlayerWantsToLogin = false;
			}
			SceneManager.UnloadScene("AuthorizationScene");
		}

		// These writes go through setters that save CustomPlayerPrefs, marking the mobile account
		// as the last one used.
		SimpleSingleton<GuestLoginSettings>.Instance.GuestLoginEnabled = false;
		SimpleSingleton<GuestLoginSettings>.Instance.WasLastLoginInGuestAccount = false;
		SimpleSingleton<MobileLoginSettings>.Instance.WasLastLoginInMobileAccount = true;
		AlreadyLoaded = true;
	}

	protected override string GetAuthorizationUrl() {
		return _currentMobileConnector.GetAuthorizationUrl();
	}
}
}
