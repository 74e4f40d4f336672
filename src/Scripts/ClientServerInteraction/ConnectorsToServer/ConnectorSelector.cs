/*
 * Chooses, creates and drives the single connector used to log in. Connect builds a connector only
 * when none exists or a rebuild is asked for, through SelectConnector, InitConnector and
 * StartConnectionProcess in that order. The mobile connector is preferred while mobile login is
 * enabled and _mobileAuthFailed is false. A mobile failure sets that flag and then either
 * reconnects with a different connector or goes back to the authorization scene. A polling
 * coroutine switches the internet-check helper between long and common request modes while the
 * connector is in progress.
 */
using UnityEngine;
using Assets.Scripts.ClientServerInteraction.ConnectorsToServer.Interface;
using Assets.Scripts.Engine;
using Assets.Scripts.Log;
using Assets.Dependencies;
using Assets.Scripts.UI.SceneContollers.Authorization;
using Assets.Plugins;
using Assets.Scripts.AssetManagement;
using Assets.Scripts.Events;
using Assets.Scripts.Helpers;

namespace Assets.Scripts.ClientServerInteraction.ConnectorsToServer
{
    public class ConnectorSelector : UnitySingleton<ConnectorSelector>
    {
        public enum ConnectorType
        {
            None,
            GuestConnector,
            LoginAndPasswordConnector,
            SteamConnector,
            FakeConnector,
            AndroidConnector,
            IOSConnector
        }

        /// <summary>
        /// A component attached to this GameObject. SelectConnector replaces and destroys it.
        /// </summary>
        private IConnectorToServer _connector;
        /// <summary>
        /// Kept across reconnects. Forcing the guest type or a mobile failure sets it, and forcing
        /// a mobile type clears it.
        /// </summary>
        private bool _mobileAuthFailed;
        /// <summary>
        /// Non-null while the polling coroutine runs, which stops a second poller from starting.
        /// </summary>
        private System.Collections.IEnumerator _connectInProgressEnumerator;

        public ConnectorType CurrentConnectorType { get; private set; }
        protected override void LateAwake()
        {
            base.LateAwake();
            DontDestroyAfterLogout();
            Init();
        }

        public bool InProgress { get { return _connector != null && _connector.InProgress; } }
        public bool IsLoginAndPasswordAuthentification { get { return _connector != null && CurrentConnectorType == ConnectorType.LoginAndPasswordConnector;}}
        public bool InMobileAuthentification { get { return _connector != null && (CurrentConnectorType == ConnectorType.AndroidConnector || CurrentConnectorType == ConnectorType.IOSConnector); } }
        /// <summary>
        /// Returns an empty string unless a mobile connector is active.
        /// </summary>
        public string CurrentPlayerIdOnMobiles { get { return InMobileAuthentification ? _connector.PlayerId : string.Empty; } }
        public void Connect(bool recreate = false, ConnectorType forceConnectorType = ConnectorType.None)
        {
            // Without recreate, calls after the first connector exists do nothing.
            if (_connector == null || recreate)
            {
                SelectConnector(forceConnectorType);
                InitConnector();
                StartConnectionProcess();
            }
        }

        private void SelectConnector(ConnectorType forceConnectorType)
        {
            if (_connector != null)
            {
                // The handler is removed before the component is destroyed, so logout no longer
                // calls into the old connector.
                GlobalRoot.Instance.EventsManager.Unsubscribe(EventTypes.Logout, _connector.OnNewSession);
                DestroyImmediate(_connector as MonoBehaviour);
            }

            // Forcing the guest type skips the mobile branch and forcing a mobile type re-enables
            // it. None leaves the earlier outcome in place.
            if (forceConnectorType == ConnectorType.GuestConnector)
            {
                _mobileAuthFailed = true;
            }

            if (forceConnectorType == ConnectorType.AndroidConnector || forceConnectorType == ConnectorType.IOSConnector)
            {
                _mobileAuthFailed = false;
            }

            if (!_mobileAuthFailed && Engine.SimpleSingleton<MobileLoginSettings>.Instance.MobileLoginEnabled)
            {
                // The mobile connector is recorded as AndroidConnector whatever the platform.
                _connector = gameObject.AddComponent<MobileConnectorToServer>();
                CurrentConnectorType = ConnectorType.AndroidConnector;

                GlobalRoot.Instance.EventsManager.Subscribe(EventTypes.Logout, _connector.OnNewSession);
                // This branch subscribes and returns early. The other branches share the
                // subscription at the end of the method.
                return;
            }
            Debug.Log("Failed");
            // The fake flags take priority over the guest settings.
            if (PrefsManager.Instance.FakeAuth || PrefsManager.Instance.FakeDeviceAccount)
            {
                _connector = gameObject.AddComponent<FakeConnectorToServer>();
                CurrentConnectorType = ConnectorType.FakeConnector;
            }
            else if (Engine.SimpleSingleton<GuestLoginSettings>.Instance.GuestLoginMode)
            {
                if (Engine.SimpleSingleton<GuestLoginSettings>.Instance.GuestLoginEnabled)
                {
                    _connector = gameObject.AddComponent<GuestConnectorToServer>();
                    CurrentConnectorType = ConnectorType.GuestConnector;
                }
                else
                {
                    // In guest mode with guest login disabled, login and password is used instead.
                    _connector = gameObject.AddComponent<LoginAndPasswordConnectorToServer>();
                    CurrentConnectorType = ConnectorType.LoginAndPasswordConnector;
                }
            }
            else
            {
                _connector = gameObject.AddComponent<LoginAndPasswordConnectorToServer>();
                CurrentConnectorType = ConnectorType.LoginAndPasswordConnector;
            }
            GlobalRoot.Instance.EventsManager.Subscribe(EventTypes.Logout, _connector.OnNewSession);
        }

        private void InitConnector()
        {
            if (CurrentConnectorType == ConnectorType.AndroidConnector || CurrentConnectorType == ConnectorType.IOSConnector)
            {
                // Only mobile connectors get the failure callback. The others keep their default
                // no-op.
                _connector.Init(OnMobileAuthFailed);
            }
            else
            { 
                _connector.Init();
            }
        }

        private void OnMobileAuthFailed()
        {
            Debug.Log("OnMobileAuthFailed");
            _mobileAuthFailed = true;
            if (SimpleSingleton<MobileLoginSettings>.Instance.MobileFirstLoginEnabled)
            {
                // Because _mobileAuthFailed is now true, the rebuild skips the mobile branch. The
                // flag is cleared after Connect returns, so this retry happens only once.
                Connect(true);
                SimpleSingleton<MobileLoginSettings>.Instance.MobileFirstLoginEnabled = false;
            }
            else
            { 
                if (AuthorizationSceneRoot.HasInstance)
                {
                    AuthorizationSceneRoot.Instance.EndAuthorization();
                }
                if (!UnityEngine.SceneManagement.SceneManager.GetSceneByName("AuthorizationScene").isLoaded)
                {
                    SimpleSingleton<ResourceManager>.Instance.LoadScene("AuthorizationScene", UnityEngine.SceneManagement.LoadSceneMode.Additive);
                }

                else
                {
                    // Reached when the authorization scene is already loaded.
                    ConnectToBackEndServerTools.HandleRC(33, false);
                }
            }
        }

        private void StartConnectionProcess()
        {
            // Connect runs even if a poller exists. The running poller reads _connector every
            // frame, so it follows the new connector.
            _connector.Connect();
            if (_connectInProgressEnumerator == null)
            {
                _connectInProgressEnumerator = ConnectInProgressEnumerator();
                StartCoroutine(_connectInProgressEnumerator);
            }
        }

        private System.Collections.IEnumerator ConnectInProgressEnumerator()
        {
            // Long mode is set before the first check.
            UnitySingleton<HelperCheckInternetConnection>.Instance.SetLongRequestMode();

            // The loop ends only when the connector clears InProgress. A connector that never does
            // keeps this coroutine running.
            while (_connector.InProgress)
            {
                if (!_connector.AuthorizationInProcess)
                { 
                    UnitySingleton<HelperCheckInternetConnection>.Instance.SetCommonRequestMode();
                }
                else
                {
                    UnitySingleton<HelperCheckInternetConnection>.Instance.SetLongRequestMode();
                }
                yield return null;
            }
            UnitySingleton<HelperCheckInternetConnection>.Instance.SetCommonRequestMode();
            // Cleared so that the next StartConnectionProcess starts a new poller.
            _connectInProgressEnumerator = null;
        }
    }
}
