/*
 * Runs the login screen. On start it fills the fields and server list from saved prefs. Each frame
 * it enables the login, guest and device-account buttons only while their inputs are valid and no
 * authorization is running. Each login path writes the login-mode flags and saved prefs, then
 * hands off to ConnectorSelector. The registration and Steam-merge panels check their fields
 * locally, send a request through AuthorizationHelper, and on success copy the new email and
 * password into the main login fields and log in with them. Return and Tab check the registration
 * panel before the Steam panel, while Escape checks them in the opposite order.
 */
using System;
using Assets.Scripts.ClientServerInteraction.ConnectorsToServer;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.InputHandlers;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.XSF;
using Assets.Scripts.Localization;
using Assets.Scripts.Popups;
using Assets.Scripts.UI.Core.ButtonCommands;
using Assets.Scripts.UI.Core.UiInfluence;
using Assets.Scripts.UI.SceneContollers.Core;
using Assets.Scripts.Utils;
using Assets.Plugins;
using Kender.uGUI;

using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;
using Toggle = UnityEngine.UI.Toggle;

namespace Assets.Scripts.UI.SceneContollers.Authorization
{
    /// <summary>
    /// Authorization scene root.
    /// </summary>
    public class AuthorizationSceneRoot : BaseSceneRoot
    {
        /// <summary>
        /// The list of game servers.
        /// </summary>
        [NonSerialized]
        public string[] GAME_SERVERS = { "live", "jdoe", "asmith", "bjones", "cwhite", "dgreen", "ebrown" };

        /// <summary>
        /// Registration window.
        /// </summary>
        [Header("Registration")]
        [SerializeField] 
        private GameObject _RegistrationWindow;

        /// <summary>
        /// Registration's fields.
        /// </summary>
        [SerializeField]
        private InputField RegistrationName;

        /// <summary>
        /// Tinted by OnRegistrationNicknameFieldChanged to show whether the typed nickname is
        /// legal; it may be left unassigned, since that method checks it for null.
        /// </summary>
        [SerializeField] private Image _registrationNameUnderlineImage;
        
        [SerializeField]
        private InputField RegistrationEmail;
        
        [SerializeField]
        private InputField RegistrationPass;

        /// <summary>
        /// Used only for the equality check in CreateUserClicked; it takes no part in enabling the
        /// create button.
        /// </summary>
        [SerializeField]
        private InputField RegistrationPassConfirm;

        /// <summary>
        /// Registration's button.
        /// </summary>
        [SerializeField]
        private Button CreateNewUserButton;

        /// <summary>
        /// Registration's return button.
        /// </summary>
        [SerializeField]
        private Button _backFromRegistrationBlockButton;

        /// <summary>
        /// Steam user's window.
        /// </summary>
        [Header("SteamUser")]
        [SerializeField] 
        private GameObject _steamUserWindow;

        /// <summary>
        /// Steam user's email.
        /// </summary>
        [SerializeField]
        private InputField _steamUserEmailField;

        /// <summary>
        /// Steam user's password.
        /// </summary>
        [SerializeField]
        private InputField _steamUserPassField;

        /// <summary>
        /// Steam user's retyped password.
        /// </summary>
        [SerializeField]
        private InputField _steamUserRetypePassField;

        /// <summary>
        /// Merge with steam account.
        /// </summary>
        [SerializeField]
        private Button MergeWithSteamAccountButton;

        /// <summary>
        /// Return button.
        /// </summary>
        [SerializeField]
        private Button _backFromMergeWithSteamAccountButton;

        /// <summary>
        /// Authorization.
        /// </summary>
        [Space(10f)]
        public InputField Login;
        
        /// <summary>
        /// Filled from saved prefs in OnConstruct and cleared there again unless autologin is on or
        /// guest login mode is active.
        /// </summary>
        [SerializeField]
        public InputField Password;
        
        /// <summary>
        /// Filled by UpdateGameServers; LoadWithLoginData reads the caption of its selected item,
        /// so a valid selection must exist before logging in.
        /// </summary>
        public ComboBox GameServer;

        [Header("Authorization")]
        [SerializeField] 
        private Button LoginButton;

        [SerializeField] 
        private Button RestorePassButton;

        [SerializeField]
        private Button GuestLoginButton;

        [SerializeField]
        private Button MobileLoginButton;
        
        /// <summary>
        /// Shows the saved server name from GlobalManager prefs; it is only written here, at
        /// construction.
        /// </summary>
        [SerializeField]
        public tk2dUITextInput Adress;

        /// <summary>
        /// Shows the saved client id from GlobalManager prefs, set once in OnConstruct.
        /// </summary>
        public tk2dUITextInput UID;

        public tk2dUIToggleControl IsSkipScene;

        /// <summary>
        /// Mirrors AutologinSettings.AutologinEnabled; it is restored in OnConstruct and written
        /// back on change and by every login path.
        /// </summary>
        public Toggle AutologinToggle;

        /// <summary>
        /// Optional anchor moved by the offset below in OnConstruct; when it is unassigned, the
        /// shift is skipped.
        /// </summary>
        [SerializeField]
        private RectTransform _buttonsOffsetAnchor;

        [SerializeField]
        private Vector2 _buttonsOffsensWhenMobileButtonIsNotActive;

        /// <summary>
        /// The platform-specific images are hidden at startup; UpdateDeviceAccountIcons only copies
        /// one of their sprites into the default icon.
        /// </summary>
        [Header("Different icons for mobile devices")]
        [SerializeField] private Image _deviceAccountIOSIcon;
        [SerializeField] private Image _deviceAccountAndroidIcon;
        [SerializeField] private Image _deviceAccountGuestIcon;
        [SerializeField] private Image _deviceAccountDefaultIcon;

        /// <summary>
        /// If beta code is receiving.
        /// </summary>
        private bool _wasFocused;

        /// <summary>
        /// Applied to BetaCodeBlock every frame in OnUpdate; HideBetaCode clears it whenever the
        /// login text changes.
        /// </summary>
        private bool _betaCodeEnabled;

        public GameObject BetaCodeBlock;
        public InputField BetaCodeInputField;
        /// <summary>
        /// Within this class it is set by StartAuthorization and cleared by EndAuthorization; while
        /// true, UpdateLoginButtonState disables all three login buttons.
        /// </summary>
        public bool AuthorizationInProgress;

        /// <summary>
        /// Set in OnConstruct and read by Instance and HasInstance, so both reflect the most
        /// recently constructed scene root.
        /// </summary>
        private static AuthorizationSceneRoot
            _behaviour;
        #region Monobehaviour

        /// <summary>
        /// Prepareing.
        /// </summary>
        protected override void OnConstruct()
        {
            // Stored first so that the static accessors work for anything triggered by the steps
            // below.
            _behaviour = this;
            Adress.Text = GlobalManager.Instance.Prefs.ServerName;
            UID.Text = GlobalManager.Instance.Prefs.ClientId;
            Login.text = string.Empty;
            Login.text = GlobalManager.Instance.Prefs.Login;
            Password.text = GlobalManager.Instance.Prefs.Password;
            
            // Any edit to the login text hides the beta code block; the change becomes visible on
            // the next OnUpdate.
            Login.onValueChange.AddListener(a => HideBetaCode());

            // UpdateLoginButtonState at the end of this method recomputes this flag from
            // AuthorizationInProgress anyway.
            GuestLoginButton.interactable = true;

            MobileLoginButton.gameObject.SetActive(false);
            MobileLoginButton.interactable = true;
             
            MobileLoginButton.gameObject.SetActive(true);

            // Relabels the guest button as a device-account login and the mobile button as a
            // Google Play account login through localization keys.
            GuestLoginButton.GetComponentInChildren<SetStringToTextComponent>()
                .ChangeKey("login_with_device_account");
            MobileLoginButton.GetComponentInChildren<SetStringToTextComponent>()
                .ChangeKey("login_with_google_play_service_account");

            // Shifts the button group by the configured offset only when the mobile button is not
            // active in itself and the anchor is assigned.
            if (!MobileLoginButton.gameObject.activeSelf && _buttonsOffsetAnchor != null)
            {
                _buttonsOffsetAnchor.anchoredPosition += _buttonsOffsensWhenMobileButtonIsNotActive;
            }

            AutologinToggle.isOn = SimpleSingleton<AutologinSettings>.Instance.AutologinEnabled;

            // In guest login mode the toggle is hidden and the prefilled credentials stay;
            // otherwise turning autologin off clears both fields, so saved credentials are shown
            // only when autologin is on.
            if (SimpleSingleton<GuestLoginSettings>.Instance.GuestLoginMode)
            {
                AutologinToggle.gameObject.SetActive(false);
            }
            else if (!AutologinToggle.isOn)
            {
                Login.text = string.Empty;
                Password.text = string.Empty;
            }

            // Runs after the fields are filled, so the login button starts in the state that
            // matches the restored credentials.
            UpdateLoginButtonState();
            UpdateGameServers();
            UpdateDeviceAccountIcons();
        }

        /// <summary>
        /// Routes every character added to the field through ValidateInput before it is inserted.
        /// </summary>
        private void AddInputValidator(InputField field)
        {
            
            field.onValidateInput = ValidateInput;
            
        }

        protected override void OnDestruct()
        {

        }

        /// <summary>
        /// Tab and Return are dispatched through KeyPressed, which picks a target from the open
        /// panel; Escape goes to HandleBackClick.
        /// </summary>
        protected override void RegisterKeyActions()
        {
            UserActionsBinder.OverrideKeyListener(KeyCode.Tab, ActionTypes.Down,
              () => KeyPressed(KeyCode.Tab));
            UserActionsBinder.OverrideKeyListener(KeyCode.Return, ActionTypes.Down,
                () => KeyPressed(KeyCode.Return));
            UserActionsBinder.OverrideKeyListener(KeyCode.Escape, ActionTypes.Down,
                HandleBackClick);
        }

        /// <summary>
        /// Escape closes the Steam panel if its back button is visible in the hierarchy, otherwise
        /// the registration panel; with neither open, it asks before quitting.
        /// </summary>
        private void HandleBackClick()
        {
            if (_backFromMergeWithSteamAccountButton.gameObject.activeInHierarchy)
            {
                CloseMergeSteamUserClicked();
            }
            else if (_backFromRegistrationBlockButton.gameObject.activeInHierarchy)
            {
                CloseRegistrationClicked();
            }
            else
            {
                // Choosing yes in the confirmation popup quits the application; nothing is
                // attached for the other answer.
                var popup = SimpleSingleton<PopupController>.Instance.ShowAreYouSurePopup().GetComponent<AreYouSurePopup>();
                popup.ContentString = LocalizationHelper.GetString("exit_confirmation", CaseTranslator.Case.AsIs);
                popup.YesClick = p => Application.Quit();
            }
        }

        /// <summary>
        /// The three login buttons go through ConnectUsing* methods that recheck interactable, so a
        /// click on a disabled button does nothing.
        /// </summary>
        protected override void RegisterUiInfluences()
        {
            UserActionsBinder.OverrideUiInfluenceListener(
                new ButtonPressedUiInfluence(LoginButton),
                ConnectUsingLogin);
            UserActionsBinder.OverrideUiInfluenceListener(
                new ButtonPressedUiInfluence(GuestLoginButton),
                ConnectUsingGuestLogin);
            UserActionsBinder.OverrideUiInfluenceListener(
                new ButtonPressedUiInfluence(MobileLoginButton),
                ConnectUsingMobileLogin);
            // The restore-password button is bound to a command type rather than to a method of
            // this class.
            UserActionsBinder.OverrideUiInfluenceListener(
                new ButtonPressedUiInfluence(RestorePassButton),
                ButtonCommandTypes.OpenForgotPasswordPopup);
            UserActionsBinder.OverrideUiInfluenceListener(
                new ButtonPressedUiInfluence(CreateNewUserButton),
                CreateUserClicked);
            UserActionsBinder.OverrideUiInfluenceListener(
                new ButtonPressedUiInfluence(MergeWithSteamAccountButton),
                ConnectWithSteamClicked);
            UserActionsBinder.OverrideUiInfluenceListener(
                new ButtonPressedUiInfluence(_backFromMergeWithSteamAccountButton),
                CloseMergeSteamUserClicked);
            UserActionsBinder.OverrideUiInfluenceListener(
                new ButtonPressedUiInfluence(_backFromRegistrationBlockButton),
                CloseRegistrationClicked);
            // Login and Password get only the character filter; their button state is refreshed by
            // OnUpdate and the public field-changed handlers.
            foreach (var field in new[] {Login, Password})
            {
                AddInputValidator(field);
            }

            // Each edit to a registration field re-evaluates whether the create button is enabled.
            foreach (var field in new[] {RegistrationEmail, RegistrationPass, RegistrationPassConfirm})
            {
                AddInputValidator(field);

                UserActionsBinder.OverrideUiInfluenceListener(
                    new InputFieldValueChanged(field),
                    UpdateCreateProfileButtonState
                );
            }

            // Each edit to a Steam panel field re-evaluates whether the merge button is enabled.
            foreach (var field in new[] {_steamUserEmailField, _steamUserPassField, _steamUserRetypePassField})
            {
                AddInputValidator(field);

                UserActionsBinder.OverrideUiInfluenceListener(
                    new InputFieldValueChanged(field),
                    UpdateMergeSteamProfileButtonState
                );
            }

            // The nickname field has its own handler, which also refreshes the create button and
            // strips line breaks.
            AddInputValidator(RegistrationName);

            UserActionsBinder.OverrideUiInfluenceListener(
                    new InputFieldValueChanged(RegistrationName),
                    OnRegistrationNicknameFieldChanged);
        }

        private void KeyPressed(KeyCode code)
        {
            switch (code)
            {
                case KeyCode.Return:

                    // Return submits whichever panel is open, checking registration first; each
                    // target rechecks its own button, so Return on invalid input does nothing.
                    if (_RegistrationWindow.activeSelf)
                    {
                        CreateUserClicked();
                    }
                    else if (_steamUserWindow.activeSelf)
                    {
                        ConnectWithSteamClicked();
                    }
                    else
                    {
                        ConnectUsingLogin();
                    }

                    break;

                case KeyCode.Tab:

                    // Tab moves focus forward through the open panel's fields and wraps from the
                    // last field to the first; if none of them is focused, nothing happens.
                    if (_RegistrationWindow.activeSelf)
                    {
                        if (RegistrationName.isFocused)
                        {
                            RegistrationEmail.Select();
                        }
                        else if (RegistrationEmail.isFocused)
                        {
                            RegistrationPass.Select();
                        }
                        else if (RegistrationPass.isFocused)
                        {
                            RegistrationPassConfirm.Select();
                        }
                        else if (RegistrationPassConfirm.isFocused)
                        {
                            RegistrationName.Select();
                        }
                    }
                    else if(_steamUserWindow.activeSelf)
                    {
                        if (_steamUserEmailField.isFocused)
                        {
                            _steamUserPassField.Select();
                        }
                        else if (_steamUserPassField.isFocused)
                        {
                            _steamUserRetypePassField.Select();
                        }
                        else if (_steamUserRetypePassField.isFocused)
                        {
                            _steamUserEmailField.Select();
                        }
                    }
                    else
                    {
                        // On the main screen, Tab toggles focus between the login and password
                        // fields.
                        if (Login.isFocused)
                        {
                            Password.Select();
                        }
                        else if (Password.isFocused)
                        {
                            Login.Select();
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// Changing on every frame.
        /// </summary>
        protected override void OnUpdate()
        {
            // Runs every frame, so the login buttons follow AuthorizationInProgress changes made
            // from outside even when no input event fires.
            BetaCodeBlock.gameObject.SetActive(_betaCodeEnabled);
            
            UpdateLoginButtonState();
		}

        /// <summary>
        /// Lists GAME_SERVERS and appends the saved server if it is missing. For example, a saved
        /// value that is not among the seven entries adds an eighth item, and index 7 is selected.
        /// </summary>
        private void UpdateGameServers()
        {
            var items = new System.Collections.Generic.List<string>();
            var found = false;

            foreach (string go in GAME_SERVERS)
            {
                if (go == PrefsManager.Instance.GameServer)
                    found = true;

                items.Add(go);
            }

            if (!found)
                items.Add(PrefsManager.Instance.GameServer);

            int selected = -1;

            // Keeps the last matching index; the saved value is always in the list by now, so the
            // selection points to it.
            for (var i = 0; i < items.Count; i++)
            {
				if (items[i] == PrefsManager.Instance.GameServer)
                    selected = i;
            }

            // The switcher flag only controls whether the combo box's parent is visible; items and
            // selection are filled in both branches, so LoadWithLoginData can read the selection
            // even when the box is hidden.
            if (PrefsManager.Instance.GameServerSwitcherEnabled)
            { 
                GameServer.transform.parent.gameObject.SetActive(true);

                GameServer.AddItems(items.ToArray());

                if (selected >= 0)
                    GameServer.SelectedIndex = selected;
            }
            else
            {
                GameServer.transform.parent.gameObject.SetActive(false);

                GameServer.AddItems(items.ToArray());

                if (selected >= 0)
                    GameServer.SelectedIndex = selected;
            }
        }

        #endregion

        public void ShowBetaCode()
        {
        }

        public void HideBetaCode()
        {
            _betaCodeEnabled = false;
        }

        public void EndInput()
        {
        }

        /// <summary>
        /// Returning '\0' makes Unity's InputField drop the character. Codes 31 and below (for
        /// example tab 9 or newline 10) are removed, as is one further specific code, while 'a'
        /// (97) passes.
        /// </summary>
        public char ValidateInput(string text, int charIndex, char addedChar)
        {
            if (addedChar <= 31 ||
                addedChar == 65289)
            {
                addedChar = '\0';
            }
            return addedChar;
        }

        /// <summary>
        /// Exits early while the button is disabled, which includes a running authorization; it
        /// then repeats the button's rules and shows a keyed error popup for whichever check fails
        /// first.
        /// </summary>
        public void ConnectUsingLogin()
        {
            if (!LoginButton.interactable)
            {
                return;
            }

            if (!AuthorizationHelper.IsValidEmail(Login.text))
            {
                ShowErrorPopup("sorry_invalid_email");
                return;
            }

            if (string.IsNullOrEmpty(Password.text))
            {
                ShowErrorPopup("password_can_not_be_empty");
                return;
            }

            LoadWithLoginData();
        }

        /// <summary>
        /// Disabled only while an authorization is running; it needs no field checks.
        /// </summary>
        public void ConnectUsingGuestLogin()
        {
            if (!GuestLoginButton.interactable)
            {
                return;
            }

            LoadWithGuestLoginData();
        }

        /// <summary>
        /// Disabled only while an authorization is running; it needs no field checks.
        /// </summary>
        public void ConnectUsingMobileLogin()
        {
            if (!MobileLoginButton.interactable)
            {
                return;
            }

            LoadWithMobileLoginData();
        }
        
        public static AuthorizationSceneRoot Instance
        {
            get
            {
                return _behaviour;
            }
        }

        /// <summary>
        /// False until the first OnConstruct has run.
        /// </summary>
        public static bool HasInstance
        {
            get
            {
                return _behaviour != null;
            }
        }

        /// <summary>
        /// Writes the setting as soon as the toggle changes, independent of any login attempt.
        /// </summary>
        public void OnAutologinToggleChanged()
        {
            SimpleSingleton<AutologinSettings>.Instance.AutologinEnabled = AutologinToggle.isOn;
        }

        public void OnEmailFieldChanged()
        {
            UpdateLoginButtonState();
        }

        public void OnPasswordFieldChanged()
        {
            UpdateLoginButtonState();
        }

        public void OnQuitClicked()
        {
            Application.Quit();
        }

        /// <summary>
        /// Evaluates the create button against the current field contents; the null argument is
        /// ignored.
        /// </summary>
        public void OpenRegistrationClicked()
        {
            _RegistrationWindow.SetActive(true);
            UpdateCreateProfileButtonState(null);
        }

        /// <summary>
        /// Evaluates the merge button against the current field contents; the null argument is
        /// ignored.
        /// </summary>
        public void OpenMergeSteamClientClicked()
        {
            _steamUserWindow.SetActive(true);
            UpdateMergeSteamProfileButtonState(null);
        }

        #region Loading

        /// <summary>
        /// Saves the chosen server to PrefsManager, then copies server, login and password into
        /// GlobalManager prefs and saves them. It clears the guest and mobile flags so only the
        /// login/password mode is set, and marks authorization as running before Connect.
        /// </summary>
        private void LoadWithLoginData()
        {
            PrefsManager.Instance.GameServer = GameServer.Items[GameServer.SelectedIndex].Caption;
            PrefsManager.Instance.Save();

            GlobalManager.Instance.Prefs.ServerName = PrefsManager.Instance.GameServer;
            GlobalManager.Instance.Prefs.Login = Login.text;
            GlobalManager.Instance.Prefs.Password = Password.text;
            GlobalManager.Instance.SavePrefs();

            SimpleSingleton<AutologinSettings>.Instance.AutologinEnabled = AutologinToggle.isOn;

            SimpleSingleton<GuestLoginSettings>.Instance.GuestLoginEnabled = false;
            SimpleSingleton<MobileLoginSettings>.Instance.MobileLoginEnabled = false;

            StartAuthorization();
            UnitySingleton<ConnectorSelector>.Instance.Connect(true,
                ConnectorSelector.ConnectorType.LoginAndPasswordConnector);
        }

        /// <summary>
        /// Clears the stored credentials, sets the guest flag and clears the mobile flag before
        /// connecting with the guest connector.
        /// </summary>
        private void LoadWithGuestLoginData()
        {
            SimpleSingleton<AutologinSettings>.Instance.AutologinEnabled = AutologinToggle.isOn;
            GlobalManager.Instance.Prefs.Login = string.Empty;
            GlobalManager.Instance.Prefs.Password = string.Empty;
            GlobalManager.Instance.SavePrefs();

            SimpleSingleton<GuestLoginSettings>.Instance.GuestLoginEnabled = true;
            SimpleSingleton<MobileLoginSettings>.Instance.MobileLoginEnabled = false;

            StartAuthorization();
            UnitySingleton<ConnectorSelector>.Instance.Connect(true,
                ConnectorSelector.ConnectorType.GuestConnector);
        }

        /// <summary>
        /// Clears the stored credentials, sets the mobile flag and clears the guest flag, then
        /// connects with the Android connector.
        /// </summary>
        private void LoadWithMobileLoginData()
        {
            SimpleSingleton<AutologinSettings>.Instance.AutologinEnabled = AutologinToggle.isOn;
            GlobalManager.Instance.Prefs.Login = string.Empty;
            GlobalManager.Instance.Prefs.Password = string.Empty;
            GlobalManager.Instance.SavePrefs();

            var connectorType = ConnectorSelector.ConnectorType.None;
            
            connectorType = ConnectorSelector.ConnectorType.AndroidConnector;
            
            SimpleSingleton<MobileLoginSettings>.Instance.MobileLoginEnabled = true;
            SimpleSingleton<GuestLoginSettings>.Instance.GuestLoginEnabled = false;

            StartAuthorization();
            UnitySingleton<ConnectorSelector>.Instance.Connect(true, connectorType);
        }

        /// <summary>
        /// The login buttons become disabled on the next OnUpdate after this flag is set.
        /// </summary>
        private void StartAuthorization()
        {
            AuthorizationInProgress = true;
        }

        /// <summary>
        /// Public so that code handling the connection result can re-enable the login buttons; they
        /// update on the next frame.
        /// </summary>
        public void EndAuthorization()
        {
            AuthorizationInProgress = false;
        }

        /// <summary>
        /// Resets the guest-login request flag once a login has succeeded.
        /// </summary>
        public void LoginSuccessful()
        {
            SimpleSingleton<GuestLoginSettings>.Instance.GuestLoginPlayerWantsToLogin = false;
        }

        #endregion

        #region Login guards

        /// <summary>
        /// Uses the same two rules that ConnectUsingLogin checks: a valid email and a non-empty
        /// password.
        /// </summary>
        private bool IsValidLoginData()
        {
            return AuthorizationHelper.IsValidEmail(Login.text) && !string.IsNullOrEmpty(Password.text);
        }

        /// <summary>
        /// For example, a valid email with an empty password leaves login disabled and guest and
        /// mobile enabled; a running authorization disables all three.
        /// </summary>
        private void UpdateLoginButtonState()
        {
            bool isValidLoginData = IsValidLoginData();
            LoginButton.interactable = isValidLoginData && !AuthorizationInProgress;
            GuestLoginButton.interactable = !AuthorizationInProgress;
            MobileLoginButton.interactable = !AuthorizationInProgress;
        }

        #endregion

        #region Registration

        /// <summary>
        /// Only toggles the given button; true disables it for the duration of a request.
        /// </summary>
        private void SetRegistrationInProgress(bool state, Button button)
        {
            button.interactable = !state;
        }

        private void CloseRegistrationClicked()
        {
            _RegistrationWindow.SetActive(false);
        }

        /// <summary>
        /// Checks, in order: name not empty, nickname legal (shown in a titled popup), email not
        /// empty, email valid, password not empty, not too short, not too long, and both passwords
        /// equal. The first failure shows a popup and stops.
        /// </summary>
        private void CreateUserClicked()
        {
            if (!CreateNewUserButton.interactable)
            {
                return;
            }

            if (string.IsNullOrEmpty(RegistrationName.text))
            {
                ShowErrorPopup("name_can_not_be_empty");
                return;
            }

            if (!NickNameValidator.IsLegalNickname(RegistrationName.text))
            {
                SimpleSingleton<PopupController>.Instance.ShowInformationWithTitlePopup(
                    SimpleSingleton<CaseTranslator>.Instance.TranslateCase(
                        SimpleSingleton<Strings>.Instance.GetString("incorrect_nickname"),
                        CaseTranslator.Case.MakeLetterAfterWhiteSpaceUpper),
                    SimpleSingleton<Strings>.Instance.GetString("nickname_is_not_valid"),
                    true
                );
                return;
            }

            if (string.IsNullOrEmpty(RegistrationEmail.text))
            {
                ShowErrorPopup("email_can_not_be_empty");
                return;
            }

            if (!AuthorizationHelper.IsValidEmail(RegistrationEmail.text))
            {
                ShowErrorPopup("email_contains_invalid_symbols");
                return;
            }

            if (string.IsNullOrEmpty(RegistrationPass.text))
            {
                ShowErrorPopup("password_can_not_be_empty");
                return;
            }

            if (!AuthorizationHelper.IsPassLongEnough(RegistrationPass.text))
            {
                ShowErrorPopup("password_is_short");
                return;
            }

            if (!AuthorizationHelper.IsPassShortEnough(RegistrationPass.text))
            {
                ShowErrorPopup("password_is_long");
                return;
            }

            if (RegistrationPass.text != RegistrationPassConfirm.text)
            {
                ShowErrorPopup("passwords_are_not_equal");
                return;
            }

            // Disabled while the request runs; both callbacks below re-enable it.
            SetRegistrationInProgress(true, CreateNewUserButton);
            AuthorizationHelper.CreateRegistrationRequest(false,
                RegistrationEmail.text,
                RegistrationName.text,
                RegistrationPass.text,
                errorCode =>
                {
                    SetRegistrationInProgress(false, CreateNewUserButton);
                    // Server error codes 11, 12 and 21 to 24 map to fixed localization keys; any
                    // other code shows the unknown_error message.
                    if (errorCode == 11)
                    {
                        ShowErrorPopup("such_email_exists");
                    }
                    else if (errorCode == 12)
                    {
                        ShowErrorPopup("new_name_is_used");
                    }
                    else if (errorCode == 21)
                    {
                        ShowErrorPopup("new_name_is_too_short");
                    }
                    else if (errorCode == 22)
                    {
                        ShowErrorPopup("new_name_is_too_long");
                    }
                    else if (errorCode == 23)
                    {
                        ShowErrorPopup("new_name_contains_error_symbols");
                    }
                    else if (errorCode == 24)
                    {
                        ShowErrorPopup("new_name_must_begin_with_letter");
                    }
                    else
                    {
                        ShowErrorPopup("unknown_error");
                    }
                },
                response =>
                {
                    // On success the panel closes and the new credentials move into the login
                    // fields. The button state is refreshed here because ConnectUsingLogin returns
                    // early on a disabled login button, and otherwise it would only update on the
                    // next frame.
                    SetRegistrationInProgress(false, CreateNewUserButton);

                    _RegistrationWindow.SetActive(false);
                    Login.text = RegistrationEmail.text;
                    Password.text = RegistrationPass.text;
                    UpdateLoginButtonState();
                    ConnectUsingLogin();
                });
        }

        /// <summary>
        /// Enables the button when the email is valid and the password and name are non-empty.
        /// Nickname legality, password length and the confirmation field are checked only on click.
        /// </summary>
        private void UpdateCreateProfileButtonState(string unused)
        {
            CreateNewUserButton.interactable =
                !string.IsNullOrEmpty(RegistrationEmail.text) && AuthorizationHelper.IsValidEmail(RegistrationEmail.text) &&
                !string.IsNullOrEmpty(RegistrationPass.text) &&
                !string.IsNullOrEmpty(RegistrationName.text);
        }

        #endregion

        #region Steam connect

        /// <summary>
        /// Same validation chain as registration minus the nickname. The request passes true and a
        /// null name, which distinguishes it from a new registration.
        /// </summary>
        private void ConnectWithSteamClicked()
        {
            if (!MergeWithSteamAccountButton.interactable)
            {
                return;
            }

            if (string.IsNullOrEmpty(_steamUserEmailField.text))
            {
                ShowErrorPopup("email_can_not_be_empty");
                return;
            }
            
            if (!AuthorizationHelper.IsValidEmail(_steamUserEmailField.text))
            {
                ShowErrorPopup("email_contains_invalid_symbols");
                return;
            }

            if (string.IsNullOrEmpty(_steamUserPassField.text))
            {
                ShowErrorPopup("password_can_not_be_empty");
                return;
            }

            if (!AuthorizationHelper.IsPassLongEnough(_steamUserPassField.text))
            {
                ShowErrorPopup("password_is_short");
                return;
            }

            if (!AuthorizationHelper.IsPassShortEnough(_steamUserPassField.text))
            {
                ShowErrorPopup("password_is_long");
                return;
            }

            if (_steamUserPassField.text != _steamUserRetypePassField.text)
            {
                ShowErrorPopup("passwords_are_not_equal");
                return;
            }

            SetRegistrationInProgress(true, MergeWithSteamAccountButton);
            AuthorizationHelper.CreateRegistrationRequest(true,
                _steamUserEmailField.text,
                null,
                _steamUserPassField.text,
                errorCode =>
                {
                    SetRegistrationInProgress(false, MergeWithSteamAccountButton);
                    if (errorCode == 11)
                    {
                        ShowErrorPopup("such_email_exists");
                    }
                    else if (errorCode == 12)
                    {
                        ShowErrorPopup("new_name_is_used");
                    }
                    else if (errorCode == 21)
                    {
                        ShowErrorPopup("new_name_is_too_short");
                    }
                    else if (errorCode == 22)
                    {
                        ShowErrorPopup("new_name_is_too_long");
                    }
                    else if (errorCode == 23)
                    {
                        ShowErrorPopup("new_name_contains_error_symbols");
                    }
                    else if (errorCode == 24)
                    {
                        ShowErrorPopup("new_name_must_begin_with_letter");
                    }
                    else
                    {
                        ShowErrorPopup("unknown_error");
                    }
                },
                response =>
                {
                    // The merge button stays disabled until the information popup is closed; its
                    // close handler then re-enables it, fills the login fields and logs in.
                    var popup = ShowInformationPopup("profiles_connected");
                    popup.GetComponent<InformationPopup>().CloseEvent += () =>
                    {
                        SetRegistrationInProgress(false, MergeWithSteamAccountButton);

                        _RegistrationWindow.SetActive(false);
                        Login.text = _steamUserEmailField.text;
                        Password.text = _steamUserPassField.text;
                        UpdateLoginButtonState();
                        ConnectUsingLogin();
                    };
                });
        }

        private void CloseMergeSteamUserClicked()
        {
            _steamUserWindow.SetActive(false);
        }

        /// <summary>
        /// The retyped password is not required here; it is compared only when the merge is
        /// submitted.
        /// </summary>
        private void UpdateMergeSteamProfileButtonState(string unused)
        {
            MergeWithSteamAccountButton.interactable =
                !string.IsNullOrEmpty(_steamUserEmailField.text) && AuthorizationHelper.IsValidEmail(_steamUserEmailField.text) &&
                !string.IsNullOrEmpty(_steamUserPassField.text);
        }

        #endregion

        #region info popups

        /// <summary>
        /// The text argument is a localization key resolved through Strings. The popup GameObject
        /// is returned so callers can attach to its CloseEvent.
        /// </summary>
        private GameObject ShowInformationPopup(string text, bool error = false)
        {
            var popup = SimpleSingleton<PopupController>.Instance.ShowInformationPopup();
            var popupScript = popup.GetComponent<InformationPopup>();
            popupScript.IsError = error;
            popupScript.SetContentText(
                SimpleSingleton<Strings>.Instance.GetString(text));
            return popup;
        }

        /// <summary>
        /// Same as ShowInformationPopup, but marks the popup as an error.
        /// </summary>
        private GameObject ShowErrorPopup(string error)
        {
            return ShowInformationPopup(error, true);
        }

        #endregion

        /// <summary>
        /// Remove one line from registration nickname.
        /// </summary>
        /// <param name="unused"></param>
        private void OnRegistrationNicknameFieldChanged(string unused)
        {
            UpdateCreateProfileButtonState(unused);
            // Strips newlines from the nickname before the legality check, so a pasted line break
            // cannot make the name multi-line.
            RegistrationName.text = RegistrationName.text.Replace("\n", string.Empty);

            bool isCorrectNick = NickNameValidator.IsLegalNickname(RegistrationName.text);

            if (_registrationNameUnderlineImage != null)
            {
                // A legal nickname gives the underline a teal tint (0, 1, 0.867); an illegal one
                // turns it red (1, 0.196, 0.196).
                _registrationNameUnderlineImage.color = isCorrectNick ? new Color(0.0f, 1.0f, 0.867f) : new Color(1.0f, 0.196f, 0.196f);
            }
        }

        /// <summary>
        /// Hides each platform icon that is assigned and copies the matching sprite into the
        /// default icon. With isAndroid set to true, the Android sprite is used whenever that icon
        /// exists; the guest sprite applies only when both flags are false. The default icon must
        /// be assigned whenever a selected icon is.
        /// </summary>
        private void UpdateDeviceAccountIcons()
        {
            var isIos = false;
            var isAndroid = false;

            isAndroid = true;

            if (_deviceAccountIOSIcon != null)
            {
                _deviceAccountIOSIcon.gameObject.SetActive(false);
                if (isIos)
                {
                    _deviceAccountDefaultIcon.sprite = _deviceAccountIOSIcon.sprite;
                }
            }
            if (_deviceAccountAndroidIcon != null)
            {
                _deviceAccountAndroidIcon.gameObject.SetActive(false);
                if (isAndroid)
                {
                    _deviceAccountDefaultIcon.sprite = _deviceAccountAndroidIcon.sprite;
                }
            }
            if (_deviceAccountGuestIcon != null)
            {
                _deviceAccountGuestIcon.gameObject.SetActive(false);
                if (!isIos && !isAndroid)
                {
                    _deviceAccountDefaultIcon.sprite = _deviceAccountGuestIcon.sprite;
                }
            }
        }
    }
}
