/*
 * Yes, No and CloseRequest all end in Answer, which acts only once per popup and destroys it after
 * the handler runs. A handler gets the popup itself, so it can still read its texts. The string
 * properties read and write the Text components directly, so those must be assigned before the
 * properties are used.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Popups
{
    /// <summary>
    /// A confirmation with Yes and No buttons. Each button runs its handler, if set, and closes the
    /// popup; closing it any other way (Escape, a press outside) runs neither handler.
    /// </summary>
    public class AreYouSurePopup : MonoBehaviour, IClosablePopup
    {
        public delegate void OnClick(AreYouSurePopup popup);

        public Text CaptionText;
        public Text ContentText;
        public Button YesButton;
        public Button NoButton;
        public Text YesButtonText;
        public Text NoButtonText;

        public OnClick YesClick;
        public OnClick NoClick;

        private bool _closed;

        public string CaptionString
        {
            get { return CaptionText.text; }
            set { CaptionText.text = value; }
        }

        public string ContentString
        {
            get { return ContentText.text; }
            set { ContentText.text = value; }
        }

        public string YesClickString
        {
            get { return YesButtonText.text; }
            set { YesButtonText.text = value; }
        }

        public string NoClickString
        {
            get { return NoButtonText.text; }
            set { NoButtonText.text = value; }
        }

        private void Awake()
        {
            // Either button may be left unassigned; that answer is then only reachable by calling
            // its method.
            if (YesButton != null)
            {
                YesButton.onClick.AddListener(YesPressed);
            }
            if (NoButton != null)
            {
                NoButton.onClick.AddListener(NoPressed);
            }
        }

        public void YesPressed()
        {
            Answer(YesClick);
        }

        public void NoPressed()
        {
            Answer(NoClick);
        }

        public void CloseRequest()
        {
            Answer(null);
        }

        private void Answer(OnClick handler)
        {
            if (_closed)
            {
                return;
            }
            // The flag is set before the handler runs because Destroy only takes effect at the end
            // of the frame. Without it, a second click or a handler calling back in would answer
            // twice.
            _closed = true;

            if (handler != null)
            {
                handler(this);
            }

            // Destroy comes after the handler, so the handler still sees a live popup.
            Destroy(gameObject);
        }
    }
}
