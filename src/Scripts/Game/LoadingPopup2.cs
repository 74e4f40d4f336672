/*
 * Provides a general waiting popup whose closing is left to the caller's delegates. Update polls
 * ConditionAction every frame and destroys the popup once it returns true. ButtonClick runs
 * CloseClick, if set, and then destroys the popup. The static checks work like those in
 * LoadingPopup but leave out the tutorial clause.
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

    public class LoadingPopup2 : MonoBehaviour
    {

        public delegate bool Condition();

        public delegate void OnClick();

        public Text MessageText;
        public Text CancelButtonText;
        public Text TitleText;
        public Button CloseButton;

        /// <summary>
        /// While this is null, Update never closes the popup; only ButtonClick does.
        /// </summary>
        public Condition ConditionAction;

        public OnClick CloseClick;

        private System.Action _overridedAction;

        void Close()
        {
            DestroyImmediate(this.gameObject);
        }

        public void ButtonClick()
        {
            if (CloseClick != null)
            {
                // The callback runs before destruction, so it can still reach this popup's fields.
                CloseClick();
            }

            Close();
        }

        void Awake()
        {
            MessageText.text = Strings.Instance.GetString("please_wait_until_the_end");
            CancelButtonText.text = Strings.Instance.GetString("close");

            MessageText.rectTransform.anchoredPosition = new Vector2(0, 69);
        }

        static public bool AnyErrors()
        {
            var authReq = (LobbyAuthorization)GlobalManager.Instance.Requests["out.authorization"];

            return (authReq.Rc == 0) ? false : true;
        }

        static public bool IsLoaded()
        {
            // Ready when both card requests have finished, or when there is no auth error and
            // autoconnect is off.
            return (!GlobalManager.Instance.Requests["out.mycards"].InProgress && !GlobalManager.Instance.Requests["out.availablecollections"].InProgress) ||
                   (!AnyErrors() && !SimpleSingleton<ConnectorStorage>.Instance.GetMainConnector(ClientServerConst.MAIN_SOCKET_URL).IsAutoconnectEnabled);
        }

        void Update()
        {
            if (ConditionAction != null && ConditionAction())
            {
                Close();
            }
        }
    }
}
