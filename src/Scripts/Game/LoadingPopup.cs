/*
 * Shows a waiting popup and checks the authorization request every frame. A nonzero return code
 * replaces the message with an error and reveals the close button. It also turns off autoconnect
 * on the main connector and keeps the popup open. Otherwise, once IsLoaded reports ready, the
 * popup starts the first unfinished tutorial (at most once, using a singleton flag) and destroys
 * itself. Logout runs the action Update chose for the error, or falls back to the main menu
 * logout.
 */
using System;
using Assets.Scripts.ClientServerInteraction;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Localization;
using Debug = UnityEngine.Debug;

namespace Assets.Scripts.Game
{
    using UnityEngine;
    using UnityEngine.UI;

    public class LoadingPopup : MonoBehaviour
    {

        public Text MessageText;
        public Text CancelButtonText;
        public Button CloseButton;

        /// <summary>
        /// Update sets this to UpdateRequired only for return code 9. Every other error branch
        /// clears it, so Logout then uses the main menu logout.
        /// </summary>
        private System.Action _overridedAction;

        void Close()
        {
            // DestroyImmediate removes the popup within the current frame, so Update is not called
            // on it again.
            DestroyImmediate(this.gameObject);
        }

        void Awake()
        {
            MessageText.text = Strings.Instance.GetString("please_wait_until_the_end");
            CancelButtonText.text = Strings.Instance.GetString("close");

            // The waiting state puts the message at y 37 with the button hidden. The error
            // branches move it to y 60 and show the button.
            MessageText.rectTransform.anchoredPosition = new Vector2(0, 37);
            CloseButton.gameObject.SetActive(false);
        }

        static public bool AnyErrors()
        {
            var authReq = (LobbyAuthorization) GlobalManager.Instance.Requests["out.authorization"];

            // Any nonzero code counts as an error, not only the codes Update handles by name.
            return (authReq.Rc == 0) ? false : true;
        }

        static public bool IsLoaded()
        {
            // Ready if any clause holds: both card requests have finished; tutorials are
            // unfinished and AvailableCards is loaded; or there is no auth error and autoconnect
            // is off. Example: collections still in progress, tutorials finished, autoconnect on
            // gives false.
            return (!GlobalManager.Instance.Requests["out.mycards"].InProgress && !GlobalManager.Instance.Requests["out.availablecollections"].InProgress) ||
                     (!MainMenuManager.Instance.TutorialGamesFinished && AvailableCards.Instance.IsLoaded) ||
                     (!AnyErrors() && !SimpleSingleton<ConnectorStorage>.Instance.GetMainConnector(ClientServerConst.MAIN_SOCKET_URL).IsAutoconnectEnabled);
        }

        void Update()
        {
            var authRes = (LobbyAuthorization)GlobalManager.Instance.Requests["out.authorization"];

            // Codes 2, 3 and 9 get their own messages, and any other nonzero code gets the
            // connection message. The text is reassigned every frame while the code stays the
            // same.
            if (authRes.Rc == 2)
            {
                MessageText.text = Strings.Instance.GetString("already_logged_in");
                CancelButtonText.text = Strings.Instance.GetString("exit");
                _overridedAction = null;
                MessageText.rectTransform.anchoredPosition = new Vector2(0, 60);
                CloseButton.gameObject.SetActive(true);
            }
            else if (authRes.Rc == 3)
            {
                MessageText.text = Strings.Instance.GetString("session_expired");
                CancelButtonText.text = Strings.Instance.GetString("exit");
                _overridedAction = null;
                MessageText.rectTransform.anchoredPosition = new Vector2(0, 60);
                CloseButton.gameObject.SetActive(true);
            }
            else if (authRes.Rc == 9)
            {
                MessageText.text = Strings.Instance.GetString("update_required");
                CancelButtonText.text = Strings.Instance.GetString("exit");
                _overridedAction = UpdateRequired;
                MessageText.rectTransform.anchoredPosition = new Vector2(0, 60);
                CloseButton.gameObject.SetActive(true);
            }
            else if (authRes.Rc != 0)
            {
                MessageText.text = Strings.Instance.GetString("connection_problems");
                CancelButtonText.text = Strings.Instance.GetString("exit");
                _overridedAction = null;
                MessageText.rectTransform.anchoredPosition = new Vector2(0, 60);
                CloseButton.gameObject.SetActive(true);
            }

            // Returning here skips IsLoaded, so an error popup never closes itself and waits for
            // the button.
            if (authRes.Rc != 0)
            {
                SimpleSingleton<ConnectorStorage>.Instance.GetMainConnector(ClientServerConst.MAIN_SOCKET_URL).IsAutoconnectEnabled = false;
                return;
            }

            if (IsLoaded())
            {
                if (!SimpleSingleton<LaunchTutorialOnce>.Instance.WasLaunched)
                {
                    // The flag is set before checking the user state, so the tutorial search is
                    // tried at most once, even when no tutorial is pending.
                    SimpleSingleton<LaunchTutorialOnce>.Instance.WasLaunched = true;
                    UserState userState = (UserState)GlobalManager.Instance.Requests["userstate"];
                    if (userState.AnyNonCompletedTutorials())
                    {
                        MainMenuManager.Instance.ConnectionHandler.SearchTutorial(userState.FirstNonCompleteTutorialId(), null);
                    }
                }

                Close();
            }
        }

        private void UpdateRequired()
        {
            OpenGooglePlayStore();
            // Opens the store page first, then quits, because the app cannot continue at this
            // version.
            Application.Quit();
        }

        void OpenGooglePlayStore()
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.melteria.starcrusade");
        }

        void OpenAmazonStore()
        {
        }

        void OpenAppleStore()
        {
            Application.OpenURL("https://itunes.apple.com/nz/app/star-crusade-ccg/id1084636093");
        }

        public void Logout()
        {
            // The error branches in Update decide which action runs here.
            if (_overridedAction != null)
            {
                _overridedAction();
            } else 
            {
                MainMenuManager.Instance.Logout(true);
            }
        }
    }
}
