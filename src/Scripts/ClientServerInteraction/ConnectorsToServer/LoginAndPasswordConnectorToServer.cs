/*
 * Logs in with the email login and password stored in GlobalManager prefs. It follows the same
 * prepare, request and result flow as the guest connector, but handles failures differently. Two
 * static flags outlive Init and instances: _triedAutologin records that an autologin pass skipped
 * the scene, and _wrongLoginOrPassword is set after every failure. A first failure reloads the
 * authorization scene and shows the server error only when autologin was tried and an earlier
 * failure was already recorded. Later failures always show the error. Guest and mobile last-login
 * flags are left untouched.
 */
using System.Collections;

using Assets.Scripts.AssetManagement;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.BackEndServerConnection;
using Assets.Scripts.Engine.ServicesConnection.Interface;
using Assets.Scripts.Game;
using Assets.Scripts.Launchie;
using Assets.Scripts.Log;
using Assets.Scripts.UI.SceneContollers.Authorization;

using UnityEngine;
using UnityEngine.SceneManagement;

using Object = UnityEngine.Object;

namespace Assets.Scripts.ClientServerInteraction.ConnectorsToServer {
	public class LoginAndPasswordConnectorToServer : AbstractBaseConnectorToServer {
		/// <summary>
		/// These are static, so Init resets only _autologinAttempt and leaves them as they are.
		/// </summary>
		private static bool _triedAutologin;
		private static bool _wrongLoginOrPassword;
		private bool _autologinAttempt = true;

		private string AuthorizationUrl {
			get { return ClientServerConst.MAIL_AUTHORIZATION_URL; }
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

			if (SimpleSingleton<AutologinSettings>.Instance.AutologinEnabled || SimpleSingleton<AutologinSettings>.Instance.OneSessionAutologin) {
				if (_autologinAttempt) {
					var cause = !SimpleSingleton<AutologinSettings>.Instance.AutologinEnabled ? "OneSessionAutologin" : "AutologinEnabled";
					ScLogger.I("Autologin: " + cause, ScLogger.ModuleType.Unknown);
					// Records that autologin skipped the scene, which later decides whether a
					// first failure shows its error.
					_triedAutologin = true;
					yield break;
				}
			}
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

		protected override WWW GetWwwForMainConnectPartHelper() {
			WWWForm form = new WWWForm();
			// Sends the stored login and password values as they are.
			form.AddField("login", SimpleSingleton<GlobalManager>.Instance.Prefs.Login);
			form.AddField("password", SimpleSingleton<GlobalManager>.Instance.Prefs.Password);
			form.AddField("version", SimpleSingleton<LaunchieSettings>.Instance.FullVersion);
			form.AddField("platform", Application.platform.ToString());
			// Posts to the same URL that AuthorizationUrl returns.
			WWW www = new WWW(ClientServerConst.MAIL_AUTHORIZATION_URL, form);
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
					if (!SceneManager.GetSceneByName("AuthorizationScene").isLoaded) {
						SimpleSingleton<ResourceManager>.Instance.LoadScene("AuthorizationScene", LoadSceneMode.Additive);
					}
					// Example: an autologin that fails while _wrongLoginOrPassword is still false
					// shows no popup and only sets the flag. A later first-attempt failure after
					// Init then does show the error.
					if (_triedAutologin && _wrongLoginOrPassword) {
						ConnectToBackEndServerTools.HandleRC(Rc, false);
					}
					_wrongLoginOrPassword = true;
				} else {
					ConnectToBackEndServerTools.HandleRC(Rc, false);
					_wrongLoginOrPassword = true;
				}
			}
			else {
				InProgress = false;
				IsLoggedIn = true;
				if (AuthorizationSceneRoot.HasInstance) {
					AuthorizationSceneRoot.Instance.LoginSuccessful();
				} else {
					// Without a scene root, meaning autologin succeeded, the stored wish to log in
					// is cleared.
					SimpleSingleton<GuestLoginSettings>.Instance.GuestLoginPlayerWantsToLogin = false;
				}
				SceneManager.UnloadScene("AuthorizationScene");
			}
			AlreadyLoaded = true;
		}

		protected override string GetAuthorizationUrl() {
			return AuthorizationUrl;
		}
	}
}
