using UnityEngine.UI;

namespace Assets.Scripts.Popups
{
    /// <summary>
    /// An information popup with a caption above the message.
    /// </summary>
    public class InformationWithTitlePopup : InformationPopup
    {
        public Text TitleText;

        public void SetTitleText(string text)
        {
            TitleText.text = text;
        }
    }
}
