using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Popups
{
    /// <summary>
    /// A message with one close button. Closing runs CloseAction and then the CloseEvent handlers,
    /// once, and destroys the popup; PopupController then removes its backdrop.
    /// </summary>
    public class InformationPopup : MonoBehaviour, IClosablePopup
    {
        public delegate void CloseDelegate();

        public Text ContentText;
        public Button CloseButton;
        public GameObject ErrorIcon;
        public GameObject InformationIcon;

        private bool _isError;
        private bool _closed;

        public event CloseDelegate CloseEvent;

        public Action CloseAction { get; set; }

        /// <summary>
        /// An error shows the error icon in place of the information icon.
        /// </summary>
        public bool IsError
        {
            get { return _isError; }
            set
            {
                _isError = value;
                if (ErrorIcon != null)
                {
                    ErrorIcon.SetActive(_isError);
                }
                if (InformationIcon != null)
                {
                    InformationIcon.SetActive(!_isError);
                }
            }
        }

        protected virtual void Awake()
        {
            if (CloseButton != null)
            {
                CloseButton.onClick.AddListener(Close);
            }
            IsError = false;
        }

        public void SetContentText(string text)
        {
            ContentText.text = text;
        }

        public void CloseRequest()
        {
            Close();
        }

        public void Close()
        {
            if (_closed)
            {
                return;
            }
            _closed = true;

            if (CloseAction != null)
            {
                CloseAction();
            }

            var closeEvent = CloseEvent;
            if (closeEvent != null)
            {
                closeEvent();
            }

            Destroy(gameObject);
        }
    }
}
