using Assets.Scripts.Game.Data;

namespace Assets.Scripts.UI.SceneContollers.ModeSelection
{
	/// <summary>
	/// Steps through the player's decks and tells which one is selected.
	/// </summary>
	public interface IDeckSelector
	{
		/// <summary>
		/// The deck of the selected tile; null when nothing or an empty tile is selected.
		/// </summary>
		Deck SelectedDeck { get; }

		/// <summary>
		/// True while the selection is moving from one deck to another.
		/// </summary>
		bool IsDeckSelectingInProgress { get; }

		void PrevDeck();

		void NextDeck();
	}
}
