/*
 * Lets a player turn the current account into one secured by email and password, with a nickname.
 * The fields are checked on the client when Create is clicked. Then MakeSecureAccount is sent
 * through the main menu's connection handler, and the Create button stays disabled until OnResult
 * receives a result code. Update recomputes the button's interactable state every frame, except
 * while that request is pending, which is what keeps it disabled. On success the login, password
 * and new name go into saved prefs and the user state, guest and mobile login are turned off, and
 * this popup and any open settings popup close.
 */
using System;
using Assets.Scripts.ClientServerInteraction.ConnectorsToServer;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.InputHandlers;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Localization;
using Assets.Scripts.UI.Core.UiInfluence;
using Assets.Scripts.UI.SceneContollers.Popups;
using Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Popups.SecuredAccount
{
  public class RegisterUserByEmailPopup : PopupSceneRoot, IClosablePopup
  {
    [SerializeField]
    private InputField _nickNameField;
    [SerializeField]
    private Image _registrationNameUnderlineImage;
    [SerializeField]
    private InputField _emailField;
    [SerializeField]
    private InputField _passwordField;
    [SerializeField]
    private InputField _secondPasswordField;
    [SerializeField]
    private Button _createButton;
    [SerializeField]
    private Button _exitButton;
    [SerializeField]
    private SetStringToTextComponent _titleText;
    [SerializeField]
    private SetStringToTextComponent _buttonText;
    [SerializeField]
    private SetStringToTextComponent _placeholderText;
    /// <summary>
    /// Set after the request is sent and cleared in OnResult; while it is true, Update leaves the
    /// Create button disabled.
    /// </summary>
    private bool _requestInProgress;
    /// <summary>
    /// Account id sent with the request, kept so that OnResult can store the same id on the user
    /// state after success.
    /// </summary>
    private string _currentAccountId = string.Empty;

    protected override void RegisterKeyActions()
    {
      base.RegisterKeyActions();
      // Tab cycles focus through the four input fields; see TabKeyPressed.
      this.UserActionsBinder.OverrideKeyListener(KeyCode.Tab, ActionTypes.Down, new Action(this.TabKeyPressed));
    }

    protected override void RegisterUiInfluences()
    {
      base.RegisterUiInfluences();
      // Recolors the nickname underline on each edit of the nickname field.
      this.UserActionsBinder.OverrideUiInfluenceListener<string>(new InputFieldValueChanged(this._nickNameField), new Action<string>(this.OnRegistrationNicknameFieldChanged));
    }

    private void Start()
    {
      this._createButton.onClick.AddListener(new UnityAction(this.CreateUserClicked));
      this._exitButton.onClick.AddListener(new UnityAction(this.CloseRequest));
      this._titleText.ChangeKey("txt_ui_Auth_convert_to_secured_account_cap");
      // The user state is looked up under the "userstate" key and cast, and the nickname field
      // starts out with the current name.
      UserState userState = (UserState) SimpleSingleton<GlobalManager>.Instance.Requests["userstate"];
      this._nickNameField.text = userState.Name;
      this._placeholderText.ChangeKey("create_password");
    }

    private void CreateUserClicked()
    {
      // Ignores clicks while Update has the button disabled, for example while a request is
      // pending.
      if (!this._createButton.interactable)
        return;
      // Checks run in this order and stop at the first failure, so each click shows at most one
      // error. The password length limits and the repeat-password match are checked only here, not
      // in UpdateCreateProfileButtonState.
      if (string.IsNullOrEmpty(this._nickNameField.text))
      {
        this.ShowErrorPopup("name_can_not_be_empty");
        return;
      }
      if (!NickNameValidator.IsLegalNickname(this._nickNameField.text))
      {
        string title = SimpleSingleton<CaseTranslator>.Instance.TranslateCase(SimpleSingleton<Strings>.Instance.GetString("incorrect_nickname"), CaseTranslator.Case.MakeLetterAfterWhiteSpaceUpper);
        SimpleSingleton<PopupController>.Instance.ShowInformationWithTitlePopup(title, SimpleSingleton<Strings>.Instance.GetString("nickname_is_not_valid"), true);
        return;
      }
      if (string.IsNullOrEmpty(this._emailField.text))
      {
        this.ShowErrorPopup("email_can_not_be_empty");
        return;
      }
      if (!AuthorizationHelper.IsValidEmail(this._emailField.text))
      {
        this.ShowErrorPopup("email_contains_invalid_symbols");
        return;
      }
      if (string.IsNullOrEmpty(this._passwordField.text))
      {
        this.ShowErrorPopup("password_can_not_be_empty");
        return;
      }
      if (!AuthorizationHelper.IsPassLongEnough(this._passwordField.text))
      {
        this.ShowErrorPopup("password_is_short");
        return;
      }
      if (!AuthorizationHelper.IsPassShortEnough(this._passwordField.text))
      {
        this.ShowErrorPopup("password_is_long");
        return;
      }
      if (this._passwordField.text != this._secondPasswordField.text)
      {
        this.ShowErrorPopup("passwords_are_not_equal");
        return;
      }
      // Disabled before sending; _requestInProgress then stops Update from re-enabling it until
      // OnResult runs.
      this.SetConvertInProgress(true, this._createButton);
      // Mobile sessions use the mobile player id as the account id, and all others use the guest
      // login name.
      if (UnitySingleton<ConnectorSelector>.Instance.InMobileAuthentification)
        this._currentAccountId = UnitySingleton<ConnectorSelector>.Instance.CurrentPlayerIdOnMobiles;
      else
        this._currentAccountId = SimpleSingleton<GuestLoginSettings>.Instance.GuestLoginName;
      UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.MakeSecureAccount(this._currentAccountId, this._emailField.text, this._passwordField.text, this._nickNameField.text);
      this._requestInProgress = true;
    }

    public void OnResult(int rc)
    {
      // Clearing the flag lets Update go back to recomputing the button from the field contents on
      // the next frame.
      this._requestInProgress = false;
      this.SetConvertInProgress(false, this._createButton);
      // 0 is success. Each listed nonzero code shows its own error key and leaves the popup open
      // for another try, and any other code shows unknown_error.
      switch (rc)
      {
        case 0:
          this.ShowInformationPopupWithTitle("txt_ui_Auth_completed_t", "txt_ui_Auth_completed_h");
          SimpleSingleton<GuestLoginSettings>.Instance.GuestLoginEnabled = false;
          SimpleSingleton<MobileLoginSettings>.Instance.MobileLoginEnabled = false;
          // The guest login name is cleared only outside mobile authentication, where it was used
          // as the account id.
          if (!UnitySingleton<ConnectorSelector>.Instance.InMobileAuthentification)
            SimpleSingleton<GuestLoginSettings>.Instance.GuestLoginName = string.Empty;
          PlayerPrefs.SetInt("real_purchase_completed", 0);
          PlayerPrefs.Save();
          // The email and password just registered become the saved login credentials.
          SimpleSingleton<GlobalManager>.Instance.Prefs.Login = this._emailField.text;
          SimpleSingleton<GlobalManager>.Instance.Prefs.Password = this._passwordField.text;
          SimpleSingleton<GlobalManager>.Instance.SavePrefs();
          UserState userState = (UserState) SimpleSingleton<GlobalManager>.Instance.Requests["userstate"];
          userState.SetNewName(this._nickNameField.text);
          userState.SetNewUserId(this._currentAccountId);
          // Any open settings popup is closed along with this one.
          SettingsPopupController settingsPopup = SimpleSingleton<PopupController>.Instance.Get<SettingsPopupController>();
          if (settingsPopup != null)
            settingsPopup.CloseRequest();
          this.CloseRequest();
          break;
        case 12:
          this.ShowErrorPopup("new_name_is_used");
          break;
        case 21:
          this.ShowErrorPopup("new_name_is_too_short");
          break;
        case 22:
          this.ShowErrorPopup("new_name_is_too_long");
          break;
        case 23:
          this.ShowErrorPopup("new_name_contains_error_symbols");
          break;
        case 24:
          this.ShowErrorPopup("new_name_must_begin_with_letter");
          break;
        case 31:
          this.ShowErrorPopup("such_email_exists");
          break;
        case 32:
          this.ShowErrorPopup("email_contains_invalid_symbols");
          break;
        case 41:
          this.ShowErrorPopup("password_can_not_be_empty");
          break;
        default:
          this.ShowErrorPopup("unknown_error");
          break;
      }
    }

    public void CloseRequest()
    {
      // Destroys the whole popup object at once; OnResult calls this as the last step of its
      // success branch.
      UnityEngine.Object.DestroyImmediate(this.gameObject);
    }

    /// <summary>
    /// Takes the text key first and the title key second, but passes them to the popup with the
    /// title first.
    /// </summary>
    private void ShowInformationPopupWithTitle(string text, string title)
    {
      SimpleSingleton<PopupController>.Instance.ShowInformationWithTitlePopup(SimpleSingleton<Strings>.Instance.GetString(title), SimpleSingleton<Strings>.Instance.GetString(text), false);
    }

    private void ShowInformationPopup(string text, bool error = false)
    {
      // The error flag marks the popup as an error, and the key is localized through Strings
      // before display.
      GameObject popupObject = SimpleSingleton<PopupController>.Instance.ShowInformationPopup();
      InformationPopup popup = popupObject.GetComponent<InformationPopup>();
      popup.IsError = error;
      popup.SetContentText(SimpleSingleton<Strings>.Instance.GetString(text));
    }

    private void ShowErrorPopup(string error)
    {
      this.ShowInformationPopup(error, true);
    }

    private void SetConvertInProgress(bool state, Button button)
    {
      // Passing true disables the button and passing false enables it.
      button.interactable = !state;
    }

    private void Update()
    {
      // Skipped while a request is pending, so the disabled state set in CreateUserClicked holds.
      if (this._requestInProgress)
        return;
      this.UpdateCreateProfileButtonState();
    }

    private void UpdateCreateProfileButtonState()
    {
      // Create is enabled only when the email is non-empty and valid and the password and nickname
      // are non-empty. For example, a filled form with an empty repeat password still enables it,
      // and the mismatch is caught on click.
      this._createButton.interactable = !string.IsNullOrEmpty(this._emailField.text) && AuthorizationHelper.IsValidEmail(this._emailField.text) && !string.IsNullOrEmpty(this._passwordField.text) && !string.IsNullOrEmpty(this._nickNameField.text);
    }

    private void TabKeyPressed()
    {
      // Focus moves from nickname to email, password, repeat password, then back to nickname; when
      // none of them is focused, Tab does nothing.
      if (this._nickNameField.isFocused)
        this._emailField.Select();
      else if (this._emailField.isFocused)
        this._passwordField.Select();
      else if (this._passwordField.isFocused)
        this._secondPasswordField.Select();
      else if (this._secondPasswordField.isFocused)
        this._nickNameField.Select();
    }

    private void OnRegistrationNicknameFieldChanged(string text)
    {
      // Validates the field's current text rather than the value passed in. The underline is
      // optional and is skipped when unassigned.
      bool isLegal = NickNameValidator.IsLegalNickname(this._nickNameField.text);
      if (this._registrationNameUnderlineImage == null)
        return;
      // One color marks a legal nickname and the other an illegal one.
      this._registrationNameUnderlineImage.color = isLegal ? new Color(0.0f, 1f, 0.867f) : new Color(1f, 0.196f, 0.196f);
    }
  }
}
