using Assets.Scripts.Game.Data;

namespace Assets.Scripts.UI.SceneContollers.DeckBuilder
{
  /// <summary>
  /// What the card field reads from the deck builder: the screen state and the deck being edited.
  /// </summary>
  public interface IDeckBuilderContext
  {
    DeckManager.DeckScreenStates CurrentState { get; }

    Deck CurrentDeck { get; }
  }
}
