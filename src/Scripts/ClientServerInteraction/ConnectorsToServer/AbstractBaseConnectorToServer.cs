/*
 * Runs the shared login sequence for server connectors as a chain of Unity coroutines. Connect
 * starts LoginCoroutine, which returns at once if a login already finished, then checks a lock
 * endpoint, then loops through prepare, request, parse and result-check steps until IsLoggedIn is
 * set. Subclasses build the request and give the URL, and they may override the lock check, the
 * prepare step and the result check. The response parser writes SId and Rc and
 * CheckConnectionResult reads them, so parsing must finish before the check runs.
 * ConnectorSelector polls InProgress and AuthorizationInProcess every frame.
 */
using System;
using System.Collections;
using Assets.Plugins;
using UnityEngine;
using Assets.Scripts.Engine;
using Assets.Scripts.Events;
using Assets.Scripts.Log;
using Assets.Scripts.Popups;
using Assets.Scripts.ClientServerInteraction.ConnectorsToServer.Interface;
using Assets.Scripts.Game;

namespace Assets.Scripts.ClientServerInteraction.ConnectorsToServer
{
    public abstract class AbstractBaseConnectorToServer : MonoBehaviour, IConnectorToServer
    {
        /// <summary>
        /// Set by CheckLockCoroutine and read by LoginCoroutine to stop before connecting. It is
        /// reset to false at the start of every lock check.
        /// </summary>
        private bool _isServerLocked = false;
        /// <summary>
        /// Set by PrepareForConnectCoroutine. If it is still false after preparing,
        /// MainConnectPartCoroutine leaves without sending a request and without setting
        /// AlreadyLoaded.
        /// </summary>
        protected bool CanSendConnectMessage = false;
        /// <summary>
        /// Once true, LoginCoroutine returns immediately and clears InProgress. It is set after a
        /// finished login loop or when the server reports a lock, and Init clears it.
        /// </summary>
        protected bool AlreadyLoaded = false;

        protected bool IsLoggedIn = false;
        protected string SId;
        protected int Rc;
        /// <summary>
        /// Defaults to a no-op, so it can be called without a null check. Init replaces it only
        /// when given a non-null action.
        /// </summary>
        protected System.Action OnLoginFailed = () => { };

        public bool InProgress { get; protected set; }
        public bool AuthorizationInProcess { get; private set; }

        public virtual void Init(Action onLoginFailed = null)
        {
            AlreadyLoaded = false;
            InProgress = false;
            if (onLoginFailed != null)
            {
                OnLoginFailed = onLoginFailed;
            }
        }

        public void Connect()
        {
            InProgress = true;
            // The coroutine runs on this MonoBehaviour, so the component must stay enabled on an
            // active GameObject for login to progress.
            StartCoroutine(LoginCoroutine());
        }

        /// <summary>
        /// The argument is ignored. ConnectorSelector subscribes this method to logout, so a logout
        /// clears AlreadyLoaded and the next Connect logs in again.
        /// </summary>
        public void OnNewSession(CustomObject unused)
        {
            Init();
        }

        protected abstract WWW GetWwwForMainConnectPartHelper();
        protected abstract string GetAuthorizationUrl();

        public string PlayerId { get; protected set; }

        public IEnumerator LoginCoroutine()
        {
            if (AlreadyLoaded)
            {
                InProgress = false;
                yield break;
            }

            yield return null;

            yield return CheckLockCoroutine();

            // A locked server stops the sequence with InProgress still true. The popup shown by
            // the lock check quits the app when closed.
            if (_isServerLocked)
            {
                yield break;
            }

            yield return ConnectCoroutine();

        }

        protected virtual IEnumerator CheckLockCoroutine()
        {
            _isServerLocked = false;
            // With DisableLock set, no request is made and _isServerLocked stays false.
            if (!PrefsManager.Instance.DisableLock)
            {
                var checkLock = new WWW(ClientServerConst.LOCK_URL);
                yield return checkLock;
                // A network error or a response without an rc field counts as unlocked, and login
                // goes on.
                if (string.IsNullOrEmpty(checkLock.error))
                {
                    var lockResponse = new JSONObject(checkLock.text);
                    if (lockResponse.HasField("rc"))
                    {
                        // rc is read as a JSON number and cast to int. Any value other than zero,
                        // such as 1 or -1, counts as locked.
                        var rcLock = (Int32)lockResponse["rc"].n;
                        if (rcLock != 0)
                        {
                            AlreadyLoaded = true;
                            var popup = SimpleSingleton<PopupController>.Instance.ShowInvalidLoginPopup().GetComponent<InformationPopup>();
                            popup.CloseEvent += Application.Quit;
                            popup.SetContentText(Assets.Scripts.Localization.Strings.Instance.GetString("maintenance_start_game_error"));

                            _isServerLocked = true;
                        }
                    }
                }
            }
        }

        protected virtual IEnumerator ConnectCoroutine()
        {
            yield return MainConnectPartCoroutine();
        }

        protected IEnumerator MainConnectPartCoroutine()
        {
            IsLoggedIn = false;
            // The base CheckConnectionResult sets IsLoggedIn on the first pass, so this loop runs
            // more than once only when a subclass leaves it false.
            while (!IsLoggedIn)
            {
                yield return PrepareForConnectCoroutine();

                if (!CanSendConnectMessage)
                {
                    yield break;
                }

                AuthorizationInProcess = true;
                // GetWwwForMainConnectPartHelper is called on every pass, so each retry builds a
                // new request.
                yield return MainConnectPartHelperCoroutine(GetWwwForMainConnectPartHelper());
                CheckConnectionResult();
                // AuthorizationInProcess is true only while the request is in flight and its
                // result is being checked.
                AuthorizationInProcess = false;
                yield return 0;
            }
            AlreadyLoaded = true;
        }

        protected virtual IEnumerator PrepareForConnectCoroutine()
        {
            CanSendConnectMessage = true;
            yield return 0;
        }

        protected IEnumerator MainConnectPartHelperCoroutine(WWW www)
        {
            yield return www;

            // Rc is reset to -1, so a failed request or a response without rc leaves a non-zero
            // code. SId is not reset and keeps any earlier value.
            Rc = -1;
            var wwwError = false;

            if (string.IsNullOrEmpty(www.error))
            {
                ScLogger.I("Authorization response received", ScLogger.ModuleType.MainSocket);
                var answer = new JSONObject(www.text);

                if (answer.HasField("sid"))
                {
                    SId = answer["sid"].str;
                }
                if (answer.HasField("rc"))
                {
                    Rc = (Int32)answer["rc"].n;
                }
            }
            else
            {
                wwwError = true;
                ScLogger.E(GetAuthorizationUrl() + "\n" + www.error, ScLogger.ModuleType.MainSocket);
            }
        }

        protected virtual void CheckConnectionResult()
        {
            // Marks the login as done whatever Rc is, then stores SId in prefs and saves them.
            // Subclasses inspect Rc after calling this.
            IsLoggedIn = true;
            SimpleSingleton<GlobalManager>.Instance.Prefs.Sid = SId;
            SimpleSingleton<GlobalManager>.Instance.SavePrefs();
        }
    }
}
