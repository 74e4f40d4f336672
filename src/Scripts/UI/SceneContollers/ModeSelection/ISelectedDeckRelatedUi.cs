using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.SceneContollers.ModeSelection
{
	/// <summary>
	/// The buttons that act on the selected deck, and the toggle and background that group them.
	/// Any button may be missing (null) on a screen that lacks it.
	/// </summary>
	public interface ISelectedDeckRelatedUi
	{
		Button EditDeckButton { get; }

		Button DeleteDeckButton { get; }

		Button CopyDeckButton { get; }

		Button ShareDeckButton { get; }

		Button ShowOtherButtonsButton { get; }

		CanvasGroup DeckButtonsBackground { get; }
	}
}
