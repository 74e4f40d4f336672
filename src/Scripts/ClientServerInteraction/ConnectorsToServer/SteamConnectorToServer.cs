/*
 * Authorizes against the server with a Steam auth ticket, hooking into the base connector's
 * coroutine steps. PrepareForConnectCoroutine first runs the base step, then requests a ticket and
 * waits for its callback. A missing ticket shows a popup that quits the application when closed,
 * and clears CanSendConnectMessage. GetWwwForMainConnectPartHelper posts the ticket, full version
 * and platform to the authorization URL. CheckConnectionResult sends an empty session id or
 * non-zero result code to the shared RC handler.
 */
using System.Collections;
using Assets.Scripts.Engine;
using Assets.Scripts.Launchie;
using Assets.Scripts.Localization;
using Assets.Scripts.Popups;
using Assets.Scripts.Serialization;
using Assets.Scripts.Steam;
using UnityEngine;

namespace Assets.Scripts.ClientServerInteraction.ConnectorsToServer
{
    public class SteamConnectorToServer : AbstractBaseConnectorToServer
    {
        private const string STEAM_AUTH_TOKEN_KEY = "steam_token";

        private string _authToken;

        private string AuthorizationUrl
        {
            get
            {
                return ClientServerConst.AUTHORIZATION_URL;
            }
        }

        public override void Init(System.Action onLoginFailed = null)
        {
            base.Init(onLoginFailed);
        }

        protected override IEnumerator CheckLockCoroutine()
        {
            return base.CheckLockCoroutine();
        }

        protected override IEnumerator ConnectCoroutine()
        {
            return base.ConnectCoroutine();
        }

        protected override IEnumerator PrepareForConnectCoroutine()
        {
            yield return base.PrepareForConnectCoroutine();

            _authToken = null;
            // Cleared by the callback whether or not a token arrived, so the wait below ends in
            // both cases.
            var inProgress = true;

            SteamAuthTicketReceiver.Instance.RequestAuthTicket((token) =>
            {
                // A null token leaves _authToken null, which is the failure signal checked after
                // the wait.
                if (token != null)
                {
                    _authToken = token;
                }

                inProgress = false;
            });

            while (inProgress)
            {
                yield return null;
            }

            if (_authToken == null)
            {
                var popup = PopupController.Instance.ShowInvalidLoginPopup().GetComponent<InformationPopup>();
                // Closing this popup quits the application.
                popup.CloseEvent += Application.Quit;
                popup.SetContentText(Strings.Instance.GetString("sorry_connection_problems"));

                CanSendConnectMessage = false;
            }

            // Runs on both branches, so the stored value is whatever this attempt produced.
            CustomPlayerPrefs.SetString(STEAM_AUTH_TOKEN_KEY, _authToken);
            CustomPlayerPrefs.Save();
        }

        protected override WWW GetWwwForMainConnectPartHelper()
        {
            var param = new WWWForm();
            param.AddField("ticket", _authToken);
            param.AddField("version", LaunchieSettings.Instance.FullVersion);
            // Concatenating with an empty string sends the platform enum's name as text.
            param.AddField("platform", Application.platform + string.Empty);

            var www = new WWW(AuthorizationUrl, param);

            return www;
        }

        protected override void CheckConnectionResult()
        {
            base.CheckConnectionResult();

            // An empty session id or a non-zero rc counts as failure; HandleRC receives the code
            // with its second argument set to true.
            if (string.IsNullOrEmpty(SId) || Rc != 0)
            {
                ConnectToBackEndServerTools.HandleRC(Rc, true);
            } 
            else
            {
                // Only a successful result clears InProgress here.
                InProgress = false;
            }

            // Set after both outcomes.
            AlreadyLoaded = true;
        }

        protected override string GetAuthorizationUrl()
        {
            return AuthorizationUrl;
        }
    }
}
