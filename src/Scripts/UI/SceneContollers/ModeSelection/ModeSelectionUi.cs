using Assets.Scripts.UI.SceneContollers.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.SceneContollers.ModeSelection
{
	/// <summary>
	/// Scene holder of the mode selection screen: the deck scroll with its buttons, the play buttons of
	/// each mode and the back button.
	/// </summary>
	public class ModeSelectionUi : MonoBehaviour
	{
		public DecksScroll DecksScroll;

		public CommonDeckRelatedUi CommonDeckRelatedUi;

		public SelectedDeckRelatedUi SelectedDeckRelatedUi;

		public Button CasualButton;

		public Button PracticeButton;

		public Button RankedButton;

		public Button BackButton;
	}
}
