using Assets.Scripts.UI.SceneContollers.DeckBuilder;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game
{
	/// <summary>
	/// Asks how to start a new deck: empty, or from the faction's base deck. Either choice opens the
	/// hero selection of the deck builder; cancel only closes the popup.
	/// </summary>
	public class CreateDeckPopupController : MonoBehaviour
	{
		public Button EmptyButton;
		public Button BaseButton;
		public Button CancelButton;
		public Camera Camera;

		public void EmptyClick()
		{
			CreateDeck(true);
		}

		public void BaseClick()
		{
			CreateDeck(false);
		}

		public void CancelClick()
		{
			DestroyImmediate(gameObject);
		}

		private void CreateDeck(bool empty)
		{
			if (DeckManager.HasInstance())
			{
				DeckManager.Instance.CreateNewDeck(empty);
			}
			DestroyImmediate(gameObject);
		}
	}
}
