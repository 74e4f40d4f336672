using Assets.Scripts.Game.Data;

namespace Assets.Scripts.UI.SceneContollers.DeckBuilder
{
  /// <summary>
  /// A view that shows one deck; null while it shows none.
  /// </summary>
  public interface IDeckProvider
  {
    Deck Deck { get; }
  }
}
