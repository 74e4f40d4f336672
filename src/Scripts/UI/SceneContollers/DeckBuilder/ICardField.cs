namespace Assets.Scripts.UI.SceneContollers.DeckBuilder
{
  /// <summary>
  /// The paged field of collection cards that the deck editor refreshes after a deck changes.
  /// </summary>
  public interface ICardField
  {
    int Page { get; }

    void UpdateLocks();

    void ReloadCards(int page);
  }
}
