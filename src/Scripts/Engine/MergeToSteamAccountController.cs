/*
 * Decides when to offer the account-merge prompt and shows it. Merge status starts at 1 and is
 * reset, along with the shown flag, on construction and on every Logout event. PopupNeeded is true
 * only when status is 0 and the prompt has not appeared this session. ShowPopup opens a yes/no
 * popup: Yes opens the merge popup, and No sets status 1 and reports it through the main menu's
 * connection handler.
 */
namespace Assets.Scripts.Engine
{
    using Assets.Dependencies;
    using Assets.Scripts.Events;
    using Assets.Scripts.Game;
    using Assets.Scripts.Localization;
    using Assets.Scripts.Popups;
    using UnityEngine;
    using System;

    public class MergeToSteamAccountController : SimpleSingleton<MergeToSteamAccountController>
    {
        private GameObject _mergeYesNoPopup;

        private GameObject _mergeEmailPopup;

        public MergeToSteamAccountController()
        {
            Init();

            GlobalRoot.Instance.EventsManager.Subscribe(EventTypes.Logout, OnNewSession);
        }

        private void Init()
        {
            _popupShown = false;
            _mergeStatus = 1;
        }

        private void OnNewSession(CustomObject unused)
        {
            Init();
        }

        private bool _popupShown;

        /// <summary>
        /// Init repeats this initializer, so every new session starts with status 1 until
        /// SetMergeStatus changes it.
        /// </summary>
        private int _mergeStatus = 1;

        public void SetMergeStatus(int status, bool sendToServer)
        {
            _mergeStatus = status;

            // Only status 1 with sendToServer reaches the connection handler. Other values are
            // just stored.
            if (_mergeStatus == 1)
            {
                if (sendToServer)
                {
                    UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.ShowMerge();
                }
            }
        }

        public void ShowPopup(string text = "do_you_have_email")
        {
            _popupShown = true;

            var popup = SimpleSingleton<PopupController>.Instance.ShowAreYouSurePopup().GetComponent<AreYouSurePopup>();
            popup.ContentString = LocalizationHelper.GetString(text, CaseTranslator.Case.AsIs);
            popup.YesClick = none =>
                {
                    _mergeEmailPopup = SimpleSingleton<PopupController>.Instance.ShowMergeToSteamPopup();
                };
            popup.NoClick = none =>
                {
                    SetMergeStatus(1, true);
                };

            _mergeYesNoPopup = popup.gameObject;
        }

        public bool PopupNeeded()
        {
            return _mergeStatus == 0 && !_popupShown;
        }

        public bool IsAnyPopupShowing()
        {
            // Unity's overloaded null check also treats destroyed objects as null, so this turns
            // false once both popups are gone.
            return _mergeYesNoPopup != null || _mergeEmailPopup != null;
        }
    }
}
