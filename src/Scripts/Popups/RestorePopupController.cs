/*
 * Drives a two-step password recovery popup: the first step sends the entered email to the auth
 * server's mail service to ask for a recovery code. On success it swaps the email panel for a
 * panel where the code and a new password are entered and sent in a second request. Both requests
 * go through the RequestsController singleton as JSON under the form key "event", and the shared
 * _buttonsBlocker flag keeps both submit buttons disabled until the response callback runs. Update
 * re-evaluates the buttons every frame, submits the visible step on Return, and cycles focus with
 * Tab.
 */
namespace Assets.Scripts.Popups
{
    using System;
    using System.Collections.Generic;
    using Assets.Scripts.Engine;
    using Assets.Scripts.Engine.Rest.Service;
    using Assets.Scripts.Game.XSF;
    using Assets.Scripts.Localization;
    using Assets.Scripts.Utils;
    using UnityEngine;
    using UnityEngine.UI;

    public class RestorePopupController : MonoBehaviour
    {
        /// <summary>
        /// Set when a request is sent and cleared in its callback; Update folds its negation into
        /// both buttons' interactable state, so a step cannot be resubmitted while its request is
        /// pending.
        /// </summary>
        private bool _buttonsBlocker;
        public GameObject Stage0;
        public GameObject Stage2;
        public GameObject Loading;
        public Button SendEmailButton;
        public Button RestorePassButton;
        public InputField EmailField;
        public InputField CodeField;
        public InputField Pass1Field;
        public InputField Pass2Field;

        private string Email
        {
            get { return this.EmailField.text; }
        }

        private string Code
        {
            get { return this.CodeField.text; }
        }

        private string Pass1
        {
            get { return this.Pass1Field.text; }
        }

        private string Pass2
        {
            get { return this.Pass2Field.text; }
        }

        /// <summary>
        /// Hides every panel, Loading included, then shows only the email step and focuses its
        /// field.
        /// </summary>
        private void Awake()
        {
            this.DisableAll();

            this.Stage0.SetActive(true);

            this.EmailField.Select();
        }

        private void ShowError(string error)
        {
            var popup = SimpleSingleton<PopupController>.Instance.ShowInformationPopup();
            var infoPopup = popup.GetComponent<InformationPopup>();
            infoPopup.IsError = true;
            infoPopup.SetContentText(SimpleSingleton<Strings>.Instance.GetString(error));
        }

        /// <summary>
        /// The type field selects the server action; the second step rereads EmailField, so the
        /// same email identifies the account in both requests.
        /// </summary>
        private JSONObject BuildSendRecoveryRequest()
        {
            var json = new JSONObject();
            json.AddField("type", "in.startRecoveryPassword");
            json.AddField("email", Email);

            return json;
        }

        private JSONObject BuildSetPassRequest()
        {
            var json = new JSONObject();
            json.AddField("type", "in.finishRecoveryPassword");
            json.AddField("email", Email);
            // The code is lowercased before sending, so an entry such as AB12C is sent as ab12c.
            json.AddField("token", Code.ToLower());
            json.AddField("new_password", Pass1);

            return json;
        }

        private void DisableAll()
        {
            this.Stage0.SetActive(false);
            this.Stage2.SetActive(false);
            this.Loading.SetActive(false);
        }

        public void Stage0Apply()
        {
            this._buttonsBlocker = true;

            // Result code 0 advances to the code-and-password panel, 1 reports an unknown user,
            // and any other code shows a generic error; the blocker is released first in every
            // case so the user can retry.
            SimpleSingleton<RequestsController>.Instance.CreateRequest(
                "register/mailservices",
                new Dictionary<string, string>
                {
                    { "event", BuildSendRecoveryRequest().ToString() },
                }, 
                response =>
                {
                    this._buttonsBlocker = false;
                    if (response.RC == 0)
                    {
                        this.Stage0.SetActive(false);
                        this.Stage2.SetActive(true);
                        
                        this.CodeField.Select();

                        return;
                    }

                    if (response.RC == 1)
                    {
                        ShowError("user_not_found");
                        return;
                    }

                    ShowError("unknown_error");
                },
                WWWRequest.UrlType.AuthUrl);
        }

        public void Stage2Apply()
        {
            // Checks run in order (minimum length, maximum length, match), and the first failure
            // shows its message and returns before any request is sent; only Pass1 is
            // length-checked because Pass2 must equal it.
            if (!AuthorizationHelper.IsPassLongEnough(this.Pass1))
            {
                this.ShowErrorPopup("password_is_short");
                return;
            }

            if (!AuthorizationHelper.IsPassShortEnough(this.Pass1))
            {
                this.ShowErrorPopup("password_is_long");
                return;
            }

            if (this.Pass1 != this.Pass2)
            {
                this.ShowErrorPopup("passwords_are_not_equal");
                return;
            }

            this._buttonsBlocker = true;

            SimpleSingleton<RequestsController>.Instance.CreateRequest(
                "register/mailservices",
                new Dictionary<string, string>
                {
                    { "event", BuildSetPassRequest().ToString() },
                },
                response =>
                {
                    this._buttonsBlocker = false;
                    // Code 0 shows a confirmation and destroys the popup without the prompt that
                    // Close uses; code 2 means the recovery code was rejected.
                    if (response.RC == 0)
                    {
                        SimpleSingleton<PopupController>.Instance.ShowInformationPopup(LocalizationHelper.GetString("new_pass_set"));
                        this.InternalClose();

                        return;
                    }

                    if (response.RC == 2)
                    {
                        ShowError("incorrect_code");
                        return;
                    }

                    ShowError("unknown_error");
                },
                WWWRequest.UrlType.AuthUrl);
        }

        private void ShowErrorPopup(string text)
        {
            var popup = SimpleSingleton<PopupController>.Instance.ShowInformationPopup();
            var infoPopup = popup.GetComponent<InformationPopup>();
            infoPopup.IsError = true;
            infoPopup.SetContentText(SimpleSingleton<Strings>.Instance.GetString(text));
        }

        private void InternalClose()
        {
            DestroyImmediate(this.gameObject);
        }

        /// <summary>
        /// Closing happens only in the confirmation popup's Yes callback; declining leaves this
        /// popup open.
        /// </summary>
        public void Close()
        {
            SimpleSingleton<PopupController>.Instance.ShowAreYouSurePopup().GetComponent<AreYouSurePopup>().YesClick = none =>
            {
                this.InternalClose();
            };
        }

        public void Update()
        {
            // Validation.
            this.SendEmailButton.interactable = AuthorizationHelper.IsValidEmail(this.Email) && !_buttonsBlocker;
            // Needs at least five code characters and a non-empty first password, so a
            // four-character code keeps the button disabled; length limits and matching are
            // enforced only when Stage2Apply runs.
            this.RestorePassButton.interactable = this.Code.Length >= 5 && !string.IsNullOrEmpty(this.Pass1) && !_buttonsBlocker;

            // Input.
            if (!SimpleSingleton<PopupController>.Instance.HasPopup<InformationPopup>())
            {
                // Return submits only the active step, only when its button is interactable, and
                // only while no information popup is open.
                if (this.Stage0.activeSelf && this.SendEmailButton.interactable && Input.GetKeyDown(KeyCode.Return))
                    this.Stage0Apply();
                else if (this.Stage2.activeSelf && this.RestorePassButton.interactable && Input.GetKeyDown(KeyCode.Return))
                    this.Stage2Apply();
            }

            // Tab cycles Code, Pass1, Pass2 and back to Code; the email field is not in the cycle.
            if (this.CodeField.isFocused && Input.GetKeyDown(KeyCode.Tab))
            {
                this.Pass1Field.Select();
            }
            else if (this.Pass1Field.isFocused && Input.GetKeyDown(KeyCode.Tab))
            {
                this.Pass2Field.Select();
            }
            else if (this.Pass2Field.isFocused && Input.GetKeyDown(KeyCode.Tab))
            {
                this.CodeField.Select();
            }
        }
    }
}
