/*
 * Confirmation popup: cancel just destroys it, while confirm first runs the deck manager's
 * back-button action and then destroys it.
 */
using Assets.Scripts.UI.SceneContollers.DeckBuilder;
using UnityEngine;

namespace Assets.Scripts.Game
{
	public class EditDeckFinishPopupController : MonoBehaviour
	{
		public void CancelClick()
		{
			DestroyImmediate(gameObject);
		}

		public void ConfirmClick()
		{
			DeckManager.Instance.BackButtonClick();
			DestroyImmediate(gameObject);
		}
	}
}
