namespace Assets.Scripts.UI.SceneContollers.DeckBuilder
{
  /// <summary>
  /// How a deck list view places its scroll position, or animates its entries, when a deck is loaded.
  /// </summary>
  public enum LoadDeckBehaviour
  {
    Undefined,
    ScrollToEnd,
    ScrollToStart,
    HumaniseModules,
    ShowScanline
  }
}
