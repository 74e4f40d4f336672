/*
 * Links the device's mobile game-service account to the player's profile through one Android
 * connector, which is created when the singleton wakes. Connect does a passive sign-in on first
 * login, but only when the saved user state already holds an account id for the connector's
 * platform. After that sign-in it may show a one-time popup if the signed-in player id differs
 * from the saved Google Play id. ConnectAccount is the explicit path: it signs in if needed, sends
 * the auth key and fields to the main-menu connection handler, and then waits for
 * OnConnectAccountResult. That result call clears the lock, stores the new user id and runs the
 * caller's callback.
 */
using System.Collections;
using Assets.Scripts.ClientServerInteraction.ConnectorsToServer.Interface;
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Localization;
using Assets.Scripts.Log;
using Assets.Scripts.Popups;
using Assets.Scripts.Serialization;
using UnityEngine;

namespace Assets.Scripts.ClientServerInteraction.ConnectorsToServer
{
	public class MobileConnectorWhenNotMobileAuthIsUsing : UnitySingleton<MobileConnectorWhenNotMobileAuthIsUsing>
	{
	    /// <summary>
	    /// Created in LateAwake; Connect and ConnectAccount both return early while it is null.
	    /// </summary>
	    private IMobileConnector _currentMobileConnector;

		/// <summary>
		/// Captured by ConnectAccount and run by OnConnectAccountResult only on success; while the
		/// lock is held, a newer ConnectAccount call cannot replace it.
		/// </summary>
		private System.Action _onSuccessfulResult;

	    /// <summary>
	    /// Set when ConnectAccount starts a request and cleared either by the failed-sign-in branch
	    /// of ConnectAccountEnumerator or by OnConnectAccountResult; until one of them runs,
	    /// further ConnectAccount calls only log and return.
	    /// </summary>
	    private bool _connectLock;

        protected override void LateAwake()
        {
            base.LateAwake();

            CreateAccount();
        }

	    private void OnDestroy()
	    {
	        if (_currentMobileConnector != null)
	        {
                _currentMobileConnector.Unsubscribe();
	        }
	    }

        private void CreateAccount()
        {
            _currentMobileConnector = new AndroidMobileConnector();
        }

	    private void OnApplicationFocus(bool focusStatus)
	    {
	        // Whenever the app loses focus, the GameCenterFix login-failed flag is reset.
	        if (focusStatus == false)
	        {
	            GameCenterFix.IsLoginFailed = false;
	        }
	    }

		/// <summary>
		/// Try connect mobile account when first login
		/// </summary>
		public void Connect()
		{
            if (_currentMobileConnector == null)
            {
                return;
            }

            // Already signed in, so neither the sign-in nor the mismatch popup check runs.
            if (_currentMobileConnector.IsConnected)
            {
                return;
            }

            // The "userstate" entry of Requests is cast to UserState, so it must already hold that
            // type when Connect is called.
            var userState = (UserState) GlobalManager.Instance.Requests["userstate"];

            // && binds tighter than ||, so each platform is paired with its own id; for example,
            // an Android connector with an empty GooglePlayAccountId skips the passive sign-in.
            if (_currentMobileConnector.ConnectType == MobileConnectorType.Android && string.IsNullOrEmpty(userState.GooglePlayAccountId) ||
                _currentMobileConnector.ConnectType == MobileConnectorType.IPhone && string.IsNullOrEmpty(userState.AppleGameCenterAccountId))
            {
                return;
            }

            StartCoroutine(Connecting());
		}

		/// <summary>
		/// showNotification is true on the passive Connect path and false when called from
		/// ConnectAccountEnumerator, which reports failure with its own popup.
		/// </summary>
		private IEnumerator Connecting(bool showNotification = true)
        {
            _currentMobileConnector.Connect();

            // HACK for preventing step with logging in Play Market
            if (Application.platform != RuntimePlatform.Android &&
                Application.platform != RuntimePlatform.IPhonePlayer)
            {
                // On any player other than Android and iPhone, such as the editor, the sign-in is
                // completed at once with a fixed id instead of waiting on the platform.
                _currentMobileConnector.CallSuccessfulLogin("g23879678646");
            }          

            
            // Yields one frame at a time until the connector reports the attempt finished, whether
            // it succeeded or not.
            while (_currentMobileConnector.IsConnectionInProcess)
            {
                yield return null;
            }

            ScLogger.I("Connect Device Account Finished", ScLogger.ModuleType.Unknown);

            // if mobile account isn't same as saved in remove profile play account
			if (showNotification)
			{
	            // The user state is read again after the wait, so the comparison uses the current
	            // profile.
	            var userState = (UserState) GlobalManager.Instance.Requests["userstate"];

	            var account = string.Empty;

	            // The comparison always uses the Google Play id, whatever the connector type.
	            account = userState.GooglePlayAccountId;

	            // if account is not the same as connected then show wasn't was shown and more detailed information is needed for user
	            if (account != _currentMobileConnector.PlayerId && !CustomPlayerPrefs.HasKey("info_about_wrong_mobile_account_was_shown"))
	            {
                    // The popup appears at most once: the preference key written next blocks every
                    // later showing.
                    PopupController.Instance.ShowInformationPopup(Strings.Instance.GetString("wrong_mobile_account"));

	                CustomPlayerPrefs.SetInt("info_about_wrong_mobile_account_was_shown", 1);

	            }
	        }
        }

		public void ConnectAccount(System.Action onSuccessfulResult)
		{
            if (_currentMobileConnector == null)
            {
                return;
            }

            if (_connectLock)
            {
                ScLogger.I("Connection is locked", ScLogger.ModuleType.Unknown);

                return;
            }

		    // The lock is taken before the coroutine starts, so a second call in the same frame is
		    // rejected.
		    _connectLock = true;

			_onSuccessfulResult = onSuccessfulResult;

			StartCoroutine(ConnectAccountEnumerator());
		}

		private IEnumerator ConnectAccountEnumerator()
		{
            ScLogger.I("ConnectAccountEnumerator", ScLogger.ModuleType.Unknown);

            // Signs in first only when needed; Connecting(false) skips the mismatch popup.
            if (!_currentMobileConnector.IsConnected)
            {
                ScLogger.I("Connect Device Account", ScLogger.ModuleType.Unknown);

                yield return StartCoroutine(Connecting(false));
            }

            // Checked again because the sign-in attempt may have ended without a connection.
            if (_currentMobileConnector.IsConnected)
            {
                ScLogger.I("Send Request To Server", ScLogger.ModuleType.Unknown);

                // The server's answer arrives later through OnConnectAccountResult, which releases
                // the lock.
                UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.ConnectMobileAccount(_currentMobileConnector.GetAuthKey(), _currentMobileConnector.GetAuthorizationFields());
            }
            else
            {
                ScLogger.I("Device Account Is Not Connected", ScLogger.ModuleType.Unknown);

                var popupGameObject = PopupController.Instance.ShowInformationPopup();

                var popup = popupGameObject.GetComponent<InformationPopup>();
                popup.GetComponent<InformationPopup>().IsError = true;
                popup.SetContentText(Strings.Instance.GetString("txt_ui_Auth_connect_account_error"));

                // No server request was sent, so the lock is released here instead.
                _connectLock = false;
            }
		}

		public void OnConnectAccountResult(bool isSuccessed)
		{
            // Released on either outcome, so the player can retry.
            _connectLock = false;

            ScLogger.I("Connect Device Account Result = " + isSuccessed, ScLogger.ModuleType.Unknown);

			if (isSuccessed)
			{
    			var userState = (UserState)GlobalManager.Instance.Requests["userstate"];
    			// On success, the profile's user id becomes the connector's player id before the
    			// caller's callback runs.
    			userState.SetNewUserId(_currentMobileConnector.PlayerId);
                
			    _onSuccessfulResult.Invoke();
			}
		}
	}
}
