/*
 * Logs a guest account in to the backend. The prepare coroutine lets a first autologin attempt
 * pass straight through. Otherwise it loads the authorization scene additively and waits until
 * that scene reports authorization in progress. The request posts the stored guest login name, the
 * client version and the platform. The result check either marks the player logged in and unloads
 * the scene, or shows an error popup whose close action retries or reloads the scene. Apart from
 * an early return on connection problems, every result clears the mobile-login flags and records
 * the guest account as last used.
 */
using System.Collections;

using Assets.Scripts.AssetManagement;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.BackEndServerConnection;
using Assets.Scripts.Engine.ServicesConnection.Interface;
using Assets.Scripts.Game;
using Assets.Scripts.Launchie;
using Assets.Scripts.Log;
using Assets.Scripts.Popups;
using Assets.Scripts.UI.SceneContollers.Authorization;

using UnityEngine;
using UnityEngine.SceneManagement;

using Object = UnityEngine.Object;

namespace Assets.Scripts.ClientServerInteraction.ConnectorsToServer {
	class GuestConnectorToServer : AbstractBaseConnectorToServer {
		/// <summary>
		/// Set by Init and cleared by the first pass that reaches the scene path or by the first
		/// failed result. It decides whether autologin may skip the scene and whether a failure
		/// gets a popup with a close action.
		/// </summary>
		private bool _autologinAttempt = true;

		private string AuthorizationUrl {
			get { return ClientServerConst.GUEST_AUTHORIZATION_URL; }
		}

		public override void Init(System.Action onLoginFailed = null) {
			base.Init(onLoginFailed);
			_autologinAttempt = true;
		}

		protected override IEnumerator CheckLockCoroutine() {
			return base.CheckLockCoroutine();
		}

		protected override IEnumerator ConnectCoroutine() {
			return base.ConnectCoroutine();
		}

		protected override IEnumerator PrepareForConnectCoroutine() {
			yield return base.PrepareForConnectCoroutine();

			// Autologin skips the scene only while _autologinAttempt is still true. On later
			// passes the scene path runs even if autologin stays enabled.
			if (SimpleSingleton<AutologinSettings>.Instance.AutologinEnabled || SimpleSingleton<AutologinSettings>.Instance.OneSessionAutologin) {
				if (_autologinAttempt) {
					var cause = !SimpleSingleton<AutologinSettings>.Instance.AutologinEnabled ? "OneSessionAutologin" : "AutologinEnabled";
					ScLogger.I("Autologin: " + cause, ScLogger.ModuleType.Unknown);
					yield break;
				}
			}
			// Reached with the flag still true only when autologin is off. The scene is requested
			// once, and later passes just wait on it.
			if (_autologinAttempt) {
				_autologinAttempt = false;
				Scene scene = SceneManager.GetSceneByName("AuthorizationScene");
				if (!scene.isLoaded) {
					SimpleSingleton<ResourceManager>.Instance.LoadScene("AuthorizationScene", LoadSceneMode.Additive);
				}
			}
			// Preparation ends only after the scene has loaded and its root exists with
			// AuthorizationInProgress set, that is, after the player starts authorization there.
			while (!SceneManager.GetSceneByName("AuthorizationScene").isLoaded) {
				yield return null;
			}
			while ((AuthorizationSceneRoot.Instance == null) || !AuthorizationSceneRoot.Instance.AuthorizationInProgress) {
				yield return null;
			}
		}

		protected override WWW GetWwwForMainConnectPartHelper() {
			WWWForm form = new WWWForm();
			// The GuestLoginName getter generates and stores a new name when none is stored, so
			// the first guest login creates its own identity.
			string login = SimpleSingleton<GuestLoginSettings>.Instance.GuestLoginName;
			form.AddField("login", login);
			form.AddField("version", SimpleSingleton<LaunchieSettings>.Instance.FullVersion);
			form.AddField("platform", Application.platform.ToString());
			WWW www = new WWW(AuthorizationUrl, form);
			return www;
		}

		protected override void CheckConnectionResult() {
			base.CheckConnectionResult();
			IsLoggedIn = false;
			if (AuthorizationSceneRoot.HasInstance) {
				AuthorizationSceneRoot.Instance.EndAuthorization();
			}
			// A login fails when the server returns no session id or a nonzero Rc.
			if (string.IsNullOrEmpty(SId) || Rc != 0) {
				SimpleSingleton<AutologinSettings>.Instance.AutologinEnabled = false;
				if (_autologinAttempt) {
					_autologinAttempt = false;
					// On a connection problem, closing the popup re-arms autologin and calls
					// Connect again. The return skips the account flags at the end of the method.
					if (ConnectToBackEndServerTools.ConnectionProblems(Rc)) {
						InformationPopup installPopup = ConnectToBackEndServerTools.HandleRC(Rc, false);
						installPopup.CloseAction = () => {
							_autologinAttempt = true;
							Connect();
						};
						return;
					} else {
						// On any other error, closing the popup brings the authorization scene
						// back so the player can retry by hand.
						InformationPopup errorPopup = ConnectToBackEndServerTools.HandleRC(Rc, false);
						errorPopup.CloseAction = () => {
							if (!SceneManager.GetSceneByName("AuthorizationScene").isLoaded) {
								SimpleSingleton<ResourceManager>.Instance.LoadScene("AuthorizationScene", LoadSceneMode.Additive);
							}
						};
					}
				}
				else {
					// Failures after the first one only show the error, with no close action.
					ConnectToBackEndServerTools.HandleRC(Rc, false);
				}
			}
			else {
				InProgress = false;
				IsLoggedIn = true;
				if (AuthorizationSceneRoot.HasInstance) {
					AuthorizationSceneRoot.Instance.LoginSuccessful();
				} else {
					// Without a scene root, meaning autologin succeeded, the stored wish to log in
					// is cleared instead.
					SimpleSingleton<GuestLoginSettings>.Instance.GuestLoginPlayerWantsToLogin = false;
				}
				SceneManager.UnloadScene("AuthorizationScene");
			}

			SimpleSingleton<MobileLoginSettings>.Instance.MobileLoginEnabled = false;
			SimpleSingleton<MobileLoginSettings>.Instance.WasLastLoginInMobileAccount = false;
			SimpleSingleton<GuestLoginSettings>.Instance.WasLastLoginInGuestAccount = true;
			AlreadyLoaded = true;
		}

		protected override string GetAuthorizationUrl() {
			return AuthorizationUrl;
		}
	}
}
