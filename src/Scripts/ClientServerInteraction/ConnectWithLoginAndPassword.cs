/*
 * Logs in with the login and password kept in GlobalManager's prefs. It either sends them silently
 * through autologin or waits on the additively loaded AuthorizationScene for the player to submit
 * the form. LoginCoroutine first runs a maintenance lock check, then loops: it posts the
 * credentials and stores the returned session id. On failure it either opens the scene or passes
 * the code to HandleRC, repeating until a non-empty sid arrives with rc 0. AuthorizationInProgress
 * on AuthorizationSceneRoot is the handshake between the scene and this loop, and Logout resets
 * the flags.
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
using Assets.Scripts.Analytics;
using Assets.Scripts.Launchie;
using Assets.Scripts.Localization;
using Assets.Scripts.UI.SceneContollers.Authorization;
using Assets.Scripts.Events;
using Assets.Dependencies;

namespace Assets.Scripts.ClientServerInteraction
{
    public class ConnectWithLoginAndPassword : UnitySingleton<ConnectWithLoginAndPassword>
    {
        public bool InProgress { get; private set; }

        public const string STEAM_AUTH_TOKEN_KEY = "steam_token";
        private bool _alreadyLoaded = false;
        /// <summary>
        /// True until the first fallback to the authorization scene; it marks both that autologin
        /// may still be tried and that this coroutine has not yet loaded the scene.
        /// </summary>
        private bool _autologinAttempt = true;

        protected override void LateAwake()
        {
            base.LateAwake();
            DontDestroyAfterLogout();
            Init();

            GlobalRoot.Instance.EventsManager.Subscribe(EventTypes.Logout, OnNewSession);
        }

        private void Init()
        {
            _alreadyLoaded = false;
            InProgress = false;
            _autologinAttempt = true;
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

        private void ShowErrorPopup()
        {
            var popup = SimpleSingleton<PopupController>.Instance.ShowInvalidLoginPopup().GetComponent<InformationPopup>();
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

            if (!PrefsManager.Instance.DisableLock)
            {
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

            var isLoggedIn = false;
            while (!isLoggedIn)
            {
                // Either persistent or one-session autologin lets the first pass skip the form and
                // send the stored credentials directly.
                bool autologin = SimpleSingleton<AutologinSettings>.Instance.AutologinEnabled || SimpleSingleton<AutologinSettings>.Instance.OneSessionAutologin;
                if (autologin && _autologinAttempt)
                {
                    var cause = SimpleSingleton<AutologinSettings>.Instance.AutologinEnabled ? "AutologinEnabled" : "OneSessionAutologin";
                    ScLogger.I("Autologin: " + cause);
                }
                else
                {
                    if (_autologinAttempt)
                    {
                        // Clearing the flag before loading keeps later passes from loading the
                        // scene a second time.
                        _autologinAttempt = false;
                        SimpleSingleton<ResourceManager>.Instance.LoadScene("AuthorizationScene", UnityEngine.SceneManagement.LoadSceneMode.Additive);
                    }

                    while (!UnityEngine.SceneManagement.SceneManager.GetSceneByName("AuthorizationScene").isLoaded)
                    {
                        yield return null;
                    }

                    // Waits until the scene root exists and reports a submitted form. The flag is
                    // cleared after each response, so every retry waits for a new submission.
                    while (AuthorizationSceneRoot.Instance == null || !AuthorizationSceneRoot.Instance.AuthorizationInProgress)
                    {
                        yield return null;
                    }
                }

                //Отправляем запрос авторизации клиента
                var sid = string.Empty;
                var form = new WWWForm();
                form.AddField("login", GlobalManager.Instance.Prefs.Login);
                form.AddField("password", GlobalManager.Instance.Prefs.Password);
                form.AddField("version", LaunchieSettings.Instance.FullVersion);
                form.AddField("platform", Application.platform + string.Empty);

                var www = new WWW(ClientServerConst.MAIL_AUTHORIZATION_URL, form);
                yield return www;

                if (AuthorizationSceneRoot.HasInstance)
                {
                    AuthorizationSceneRoot.Instance.AuthorizationInProgress = false;
                }

                // Starts at -1, so a network error or an answer without rc counts as a failure.
                int rc = -1;
                var wwwError = false;
                if (string.IsNullOrEmpty(www.error))
                {
                    // Any answer that arrives, accepted or not, turns persistent autologin off;
                    // OneSessionAutologin is not changed here.
                    SimpleSingleton<AutologinSettings>.Instance.AutologinEnabled = false;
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
                    ScLogger.E(ClientServerConst.MAIL_AUTHORIZATION_URL + "\n" + www.error, ScLogger.ModuleType.MainSocket);
                }

                GlobalManager.Instance.Prefs.Sid = sid;
                GlobalManager.Instance.SavePrefs();

                if (string.IsNullOrEmpty(sid) || rc != 0)
                {
                    // For example, stored credentials rejected with rc 3 during autologin clear
                    // the flag and load the scene. The next pass then takes the manual branch
                    // without reloading the scene and waits for input.
                    if (_autologinAttempt)
                    {
                        _autologinAttempt = false;
                        SimpleSingleton<ResourceManager>.Instance.LoadScene("AuthorizationScene", UnityEngine.SceneManagement.LoadSceneMode.Additive);
                    }
                    else
                    {
                        // Failures of a manual attempt go to HandleRC with false, and the loop
                        // then waits for the next submission.
                        ConnectToBackEndServerTools.HandleRC(rc, false);
                    }
                }
                else
                {
                    InProgress = false;
                    isLoggedIn = true;
                    // The loop only exits here, so the scene is unloaded only once login has
                    // succeeded.
                    UnityEngine.SceneManagement.SceneManager.UnloadScene("AuthorizationScene");
                }
            }

            // Reached only after a successful login; the maintenance exit sets the flag itself
            // before stopping.
            _alreadyLoaded = true;
        }
    }
}
