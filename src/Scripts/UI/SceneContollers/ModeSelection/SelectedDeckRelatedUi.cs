/*
 * Passes the inspector-assigned selected-deck buttons and their background to callers through
 * ISelectedDeckRelatedUi as read-only properties. Nothing here checks them, so a field left
 * unassigned reaches callers as null.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.SceneContollers.ModeSelection
{
	/// <summary>
	/// Scene holder of the selected-deck buttons.
	/// </summary>
	public class SelectedDeckRelatedUi : MonoBehaviour, ISelectedDeckRelatedUi
	{
		/// <summary>
		/// The fields are private but serialized, so they stay editable in the inspector while code
		/// can only read them through the getters.
		/// </summary>
		[SerializeField] private Button _editDeckButton;
		[SerializeField] private Button _deleteDeckButton;
		[SerializeField] private Button _copyDeckButton;
		[SerializeField] private Button _shareDeckButton;
		[SerializeField] private Button _showOtherButtonsButton;
		[SerializeField] private CanvasGroup _deckButtonsBackground;

		public Button EditDeckButton
		{
			get { return _editDeckButton; }
		}

		public Button DeleteDeckButton
		{
			get { return _deleteDeckButton; }
		}

		public Button CopyDeckButton
		{
			get { return _copyDeckButton; }
		}

		public Button ShareDeckButton
		{
			get { return _shareDeckButton; }
		}

		public Button ShowOtherButtonsButton
		{
			get { return _showOtherButtonsButton; }
		}

		public CanvasGroup DeckButtonsBackground
		{
			get { return _deckButtonsBackground; }
		}
	}
}
