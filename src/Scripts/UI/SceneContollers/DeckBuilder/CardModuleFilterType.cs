namespace Assets.Scripts.UI.SceneContollers.DeckBuilder
{
  /// <summary>
  /// Which part of the collection the card field shows: cards, modules (hero skills), or both.
  /// </summary>
  public enum CardModuleFilterType
  {
    Cards,
    Modules,
    CardsAndModules
  }
}
