/*
 * Wraps the Prime31 PlayGameServices plugin as a mobile connector. The constructor subscribes
 * handlers to the static GPGManager events, Connect asks the plugin to authenticate, and the
 * success and failure handlers set PlayerId, IsConnectionInProcess and AuthFailed. Connection
 * state comes from PlayerId alone. OneTimeCode asks the plugin for a server auth code only while
 * connected, and GetAuthorizationFields puts that code in the authorization form. Because the
 * events are static, an instance stays subscribed until Unsubscribe is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Prime31;
using Assets.Scripts.ClientServerInteraction.ConnectorsToServer.Interface;
using Assets.Scripts.Log;

namespace Assets.Scripts.ClientServerInteraction.ConnectorsToServer
{
    public class AndroidMobileConnector : IMobileConnector
    {
        /// <summary>
        /// Set by Init and null until then. The failure handler checks it before calling.
        /// </summary>
        private System.Action _onLoginFailed;

        /// <summary>
        /// Subscribes in the constructor, so every live instance receives every plugin event until
        /// Unsubscribe runs.
        /// </summary>
        public AndroidMobileConnector()
        {
            SubscribeEvents();
        }

        /// <summary>
        /// Set only by AuthenticationSucceededEvent and never cleared in this class, so IsConnected
        /// stays true once a login has succeeded.
        /// </summary>
        public string PlayerId { get; private set; }

        public string OneTimeCode
        {
            get
            {
                // Every read calls the plugin again. Before authentication succeeds it returns an
                // empty string, and GetAuthorizationFields would then send an empty code.
                return IsConnected ? PlayGameServices.getGamesServerAuthCode("YOUR_ANDROID_CLIENT_ID.apps.googleusercontent.com") : string.Empty;
            }
        }

        /// <summary>
        /// Set to true by Connect and back to false by either authentication handler.
        /// </summary>
        public bool IsConnectionInProcess { get; private set; }
        /// <summary>
        /// True after a failure and cleared by the next success.
        /// </summary>
        public bool AuthFailed { get; private set; }

        /// <summary>
        /// A null or empty PlayerId counts as not connected.
        /// </summary>
        public bool IsConnected { get { return !string.IsNullOrEmpty(PlayerId); } }

        /// <summary>
        /// Passing null leaves no callback, and failures are then only logged.
        /// </summary>
        public void Init(Action onLoginFailed)
        {
            _onLoginFailed = onLoginFailed;
        }

        public void Unsubscribe()
        {
            UnsubscribeEvents();
        }

        public void Connect()
        {
            // When a PlayerId is already known, no request is made and IsConnectionInProcess is
            // left as it is.
            if (!IsConnected)
            {
                IsConnectionInProcess = true;
                PlayGameServices.authenticate();
            }
        }

        /// <summary>
        /// Runs the success handler with the given id. It has the same effects as the plugin event,
        /// including the call to getLocalPlayerInfo.
        /// </summary>
        public void CallSuccessfulLogin(string login)
        {
            AuthenticationSucceededEvent(login);
        }

        public void CallFailedLogin()
        {
            // The empty error string matches none of the service codes checked in the failure
            // handler.
            AuthenticationFailedEvent(String.Empty);
        }

        public string GetAuthorizationUrl()
        {
            return ClientServerConst.GPS_AUTHORIZATION_URL;
        }

        public string GetAuthKey()
        {
            // A fixed string that does not depend on connection state.
            return "google_play_game_service";
        }

        public Dictionary<string, string> GetAuthorizationFields()
        {
            var res = new Dictionary<string, string>();
            // OneTimeCode is read at this point, so the plugin is asked for the code each time the
            // fields are built.
            res.Add("code", OneTimeCode);
            return res;
        }

        public Interface.MobileConnectorType ConnectType { get { return Interface.MobileConnectorType.Android; } }

        /// <summary>
        /// Each += here matches a -= in UnsubscribeEvents. A handler added here needs a matching
        /// removal there, or it stays on the static event.
        /// </summary>
        private void SubscribeEvents()
        {
            GPGManager.authenticationSucceededEvent += AuthenticationSucceededEvent;
            GPGManager.authenticationFailedEvent += AuthenticationFailedEvent;
            GPGManager.licenseCheckFailedEvent += LicenseCheckFailedEvent;
            GPGManager.profileImageLoadedAtPathEvent += ProfileImageLoadedAtPathEvent;
            GPGManager.finishedSharingEvent += FinishedSharingEvent;
            GPGManager.loadPlayerCompletedEvent += LoadPlayerCompletedEvent;
            GPGManager.userSignedOutEvent += UserSignedOutEvent;

            GPGManager.reloadDataForKeyFailedEvent += ReloadDataForKeyFailedEvent;
            GPGManager.reloadDataForKeySucceededEvent += ReloadDataForKeySucceededEvent;

            // Achievements
            GPGManager.unlockAchievementFailedEvent += UnlockAchievementFailedEvent;
            GPGManager.unlockAchievementSucceededEvent += UnlockAchievementSucceededEvent;
            GPGManager.incrementAchievementFailedEvent += IncrementAchievementFailedEvent;
            GPGManager.incrementAchievementSucceededEvent += IncrementAchievementSucceededEvent;
            GPGManager.revealAchievementFailedEvent += RevealAchievementFailedEvent;
            GPGManager.revealAchievementSucceededEvent += RevealAchievementSucceededEvent;

            // scores
            GPGManager.submitScoreFailedEvent += SubmitScoreFailedEvent;
            GPGManager.submitScoreSucceededEvent += SubmitScoreSucceededEvent;
            GPGManager.loadScoresFailedEvent += LoadScoresFailedEvent;
            GPGManager.loadScoresSucceededEvent += LoadScoresSucceededEvent;
            GPGManager.loadCurrentPlayerLeaderboardScoreSucceededEvent += LoadCurrentPlayerLeaderboardScoreSucceededEvent;
            GPGManager.loadCurrentPlayerLeaderboardScoreFailedEvent += LoadCurrentPlayerLeaderboardScoreFailedEvent;
        }

        /// <summary>
        /// Removes exactly the handlers added in SubscribeEvents. Removing one that was never added
        /// has no effect on a C# event.
        /// </summary>
        private void UnsubscribeEvents()
        {
            GPGManager.authenticationSucceededEvent -= AuthenticationSucceededEvent;
            GPGManager.authenticationFailedEvent -= AuthenticationFailedEvent;
            GPGManager.licenseCheckFailedEvent -= LicenseCheckFailedEvent;
            GPGManager.profileImageLoadedAtPathEvent -= ProfileImageLoadedAtPathEvent;
            GPGManager.finishedSharingEvent -= FinishedSharingEvent;
            GPGManager.loadPlayerCompletedEvent -= LoadPlayerCompletedEvent;
            GPGManager.userSignedOutEvent -= UserSignedOutEvent;

            GPGManager.reloadDataForKeyFailedEvent -= ReloadDataForKeyFailedEvent;
            GPGManager.reloadDataForKeySucceededEvent -= ReloadDataForKeySucceededEvent;

            // Achievements
            GPGManager.unlockAchievementFailedEvent -= UnlockAchievementFailedEvent;
            GPGManager.unlockAchievementSucceededEvent -= UnlockAchievementSucceededEvent;
            GPGManager.incrementAchievementFailedEvent -= IncrementAchievementFailedEvent;
            GPGManager.incrementAchievementSucceededEvent -= IncrementAchievementSucceededEvent;
            GPGManager.revealAchievementFailedEvent -= RevealAchievementFailedEvent;
            GPGManager.revealAchievementSucceededEvent -= RevealAchievementSucceededEvent;

            // scores
            GPGManager.submitScoreFailedEvent -= SubmitScoreFailedEvent;
            GPGManager.submitScoreSucceededEvent -= SubmitScoreSucceededEvent;
            GPGManager.loadScoresFailedEvent -= LoadScoresFailedEvent;
            GPGManager.loadScoresSucceededEvent -= LoadScoresSucceededEvent;
            GPGManager.loadCurrentPlayerLeaderboardScoreSucceededEvent -= LoadCurrentPlayerLeaderboardScoreSucceededEvent;
            GPGManager.loadCurrentPlayerLeaderboardScoreFailedEvent -= LoadCurrentPlayerLeaderboardScoreFailedEvent;
        }
        

        #region Events

        private void AuthenticationSucceededEvent(string param)
        {
            ScLogger.I("authenticationSucceededEvent: " + param, ScLogger.ModuleType.Unknown);
            // Storing the id is what makes IsConnected true and lets OneTimeCode reach the plugin.
            PlayerId = param;
            ScLogger.I("_playerId = " + PlayerId, ScLogger.ModuleType.Unknown);
            // The local player info is used only to log the player's name.
            var gameServer = PlayGameServices.getLocalPlayerInfo();
            ScLogger.I("_playerName = " + gameServer.name, ScLogger.ModuleType.Unknown);
            // Logs only whether an auth code exists and masks its value as "***".
            ScLogger.I("Checked!=" + (string.IsNullOrEmpty(OneTimeCode) ? string.Empty : "***"), ScLogger.ModuleType.Unknown);

            // Clearing this flag means a later mobile failure in
            // ConnectorSelector.OnMobileAuthFailed takes the authorization-scene path instead of
            // reconnecting with a new connector.
            Engine.SimpleSingleton<MobileLoginSettings>.Instance.MobileFirstLoginEnabled = false;

            IsConnectionInProcess = false;
            AuthFailed = false;
        }

        private void AuthenticationFailedEvent(string error)
        {
            // State is updated before the callback runs, so the callback sees AuthFailed as true
            // and no connection in progress.
            IsConnectionInProcess = false;
            AuthFailed = true;
            ScLogger.I("authenticationFailedEvent: " + error, ScLogger.ModuleType.Unknown);

            // The null check guards the Contains calls. Both branches invoke the same callback, so
            // every error string leads to the same outcome.
            if (error != null && (error.Contains("SERVICE_MISSING") || error.Contains("SERVICE_VERSION_UPDATE_REQUIRED") ||
                error.Contains("SERVICE_UPDATING")))
            {
                if (_onLoginFailed != null)
                {
                    _onLoginFailed();
                }
            }
            else 
            {
                if (_onLoginFailed != null)
                {
                    _onLoginFailed();
                }
            }
        }

        /// <summary>
        /// Log-only handlers follow. They keep a record of plugin callbacks without changing this
        /// connector's state.
        /// </summary>
        private void LicenseCheckFailedEvent()
        {
            ScLogger.I("licenseCheckFailedEvent", ScLogger.ModuleType.Unknown);
        }

        private void ProfileImageLoadedAtPathEvent(string path)
        {
            ScLogger.I("profileImageLoadedAtPathEvent: " + path, ScLogger.ModuleType.Unknown);
        }

        private void FinishedSharingEvent(string errorOrNull)
        {
            ScLogger.I("finishedSharingEvent. errorOrNull param: " + errorOrNull, ScLogger.ModuleType.Unknown);
        }

        private void LoadPlayerCompletedEvent(GPGPlayerInfo playerInfo, string error)
        {
            ScLogger.I("loadPlayerCompletedEvent: ", ScLogger.ModuleType.Unknown);
            // When playerInfo is null, the error text is logged instead of the object.
            if (playerInfo != null)
            {
                Prime31.Utils.logObject(playerInfo);
            }
            else
            {
                ScLogger.I(error, ScLogger.ModuleType.Unknown);
            }
        }

        private void UserSignedOutEvent()
        {
            ScLogger.I("userSignedOutEvent", ScLogger.ModuleType.Unknown);
        }

        private void ReloadDataForKeyFailedEvent(string error)
        {
            ScLogger.I("reloadDataForKeyFailedEvent: " + error, ScLogger.ModuleType.Unknown);
        }

        private void ReloadDataForKeySucceededEvent(string param)
        {
            ScLogger.I("reloadDataForKeySucceededEvent: " + param, ScLogger.ModuleType.Unknown);
        }

        private void UnlockAchievementFailedEvent(string achievementId, string error)
        {
            ScLogger.I("unlockAchievementFailedEvent. achievementId: " + achievementId + ", error: " + error, ScLogger.ModuleType.Unknown);
        }

        /// <summary>
        /// newlyUnlocked is logged so a repeated unlock of the same achievement can be told apart
        /// in the logs.
        /// </summary>
        private void UnlockAchievementSucceededEvent(string achievementId, bool newlyUnlocked)
        {
            ScLogger.I("unlockAchievementSucceededEvent. achievementId: " + achievementId + ", newlyUnlocked: " + newlyUnlocked, ScLogger.ModuleType.Unknown);
        }

        private void IncrementAchievementFailedEvent(string achievementId, string error)
        {
            ScLogger.I("incrementAchievementFailedEvent. achievementId: " + achievementId + ", error: " + error, ScLogger.ModuleType.Unknown);
        }

        /// <summary>
        /// An increment can also unlock an achievement, which newlyUnlocked reports.
        /// </summary>
        private void IncrementAchievementSucceededEvent(string achievementId, bool newlyUnlocked)
        {
            ScLogger.I("incrementAchievementSucceededEvent. achievementId: " + achievementId + ", newlyUnlocked: " + newlyUnlocked, ScLogger.ModuleType.Unknown);
        }

        private void RevealAchievementFailedEvent(string achievementId, string error)
        {
            ScLogger.I("revealAchievementFailedEvent. achievementId: " + achievementId + ", error: " + error, ScLogger.ModuleType.Unknown);
        }

        private void RevealAchievementSucceededEvent(string achievementId)
        {
            ScLogger.I("revealAchievementSucceededEvent: " + achievementId, ScLogger.ModuleType.Unknown);
        }

        private void SubmitScoreFailedEvent(string leaderboardId, string error)
        {
            ScLogger.I("submitScoreFailedEvent. leaderboardId: " + leaderboardId + ", error: " + error, ScLogger.ModuleType.Unknown);
        }

        /// <summary>
        /// The leaderboard id is not logged here, only the score report dump.
        /// </summary>
        private void SubmitScoreSucceededEvent(string leaderboardId, Dictionary<string, object> scoreReport)
        {
            ScLogger.I("submitScoreSucceededEvent", ScLogger.ModuleType.Unknown);
            Prime31.Utils.logObject(scoreReport);
        }

        private void LoadScoresFailedEvent(string leaderboardId, string error)
        {
            ScLogger.I("loadScoresFailedEvent. leaderboardId: " + leaderboardId + ", error: " + error, ScLogger.ModuleType.Unknown);
        }

        /// <summary>
        /// The whole score list is dumped through the plugin's logObject helper.
        /// </summary>
        private void LoadScoresSucceededEvent(List<GPGScore> scores)
        {
            ScLogger.I("loadScoresSucceededEvent", ScLogger.ModuleType.Unknown);
            Prime31.Utils.logObject(scores);
        }

        private void LoadCurrentPlayerLeaderboardScoreSucceededEvent(GPGScore score)
        {
            ScLogger.I("loadCurrentPlayerLeaderboardScoreSucceededEvent", ScLogger.ModuleType.Unknown);
            Prime31.Utils.logObject(score);
        }

        /// <summary>
        /// Logs both the leaderboard id and the error, matching the other failure handlers.
        /// </summary>
        private void LoadCurrentPlayerLeaderboardScoreFailedEvent(string leaderboardId, string error)
        {
            ScLogger.I("loadCurrentPlayerLeaderboardScoreFailedEvent. leaderboardId: " + leaderboardId + ", error: " + error, ScLogger.ModuleType.Unknown);
        }

        #endregion
    }
}
