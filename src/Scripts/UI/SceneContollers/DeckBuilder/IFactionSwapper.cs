namespace Assets.Scripts.UI.SceneContollers.DeckBuilder
{
  /// <summary>
  /// Moves the faction filter one step; each call returns false when there is no faction to move to.
  /// </summary>
  public interface IFactionSwapper
  {
    bool PreviousFaction();

    bool NextFaction();
  }
}
