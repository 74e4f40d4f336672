using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Popups
{
    /// <summary>
    /// Nickname change: the change button is enabled only for a legal name that differs from the
    /// current one, and sends the request; the SetNewName reply closes the popup on success or
    /// calls OnInputFieldChanged on failure, which enables the button again.
    /// </summary>
    public class ChangeNamePopupController : MonoBehaviour, IClosablePopup
    {
        public InputField NameField;
        public Button ChangeButton;
        public Button CloseButton;

        private bool _requestInProgress;

        private void Awake()
        {
            var userState = GlobalManager.Instance.Requests["userstate"] as UserState;
            NameField.text = userState != null ? userState.Name : string.Empty;

            NameField.onValueChanged.AddListener(text => OnInputFieldChanged());
            ChangeButton.onClick.AddListener(ChangeClicked);
            if (CloseButton != null)
            {
                CloseButton.onClick.AddListener(CloseRequest);
            }

            OnInputFieldChanged();
        }

        public void OnInputFieldChanged()
        {
            _requestInProgress = false;

            var userState = GlobalManager.Instance.Requests["userstate"] as UserState;
            var name = NameField.text;
            ChangeButton.interactable = !string.IsNullOrEmpty(name)
                && NickNameValidator.IsLegalNickname(name)
                && (userState == null || name != userState.Name);
        }

        private void ChangeClicked()
        {
            if (_requestInProgress || !ChangeButton.interactable)
            {
                return;
            }

            _requestInProgress = true;
            ChangeButton.interactable = false;
            UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.ChangeName(NameField.text);
        }

        public void CloseRequest()
        {
            Destroy(gameObject);
        }
    }
}
