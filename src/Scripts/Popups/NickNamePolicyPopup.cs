/*
 * Popup with no content logic that destroys its own object on the close button or a close request.
 */
using UnityEngine;

namespace Assets.Scripts.Popups
{
	public class NickNamePolicyPopup : MonoBehaviour, IClosablePopup
	{
        public void CloseRequest()
        {
            ClosePopup();
        }

        public void OnCloseClicked()
        {
            ClosePopup();
        }

        private void ClosePopup()
        {
            DestroyImmediate(gameObject);
        }
    }
}
