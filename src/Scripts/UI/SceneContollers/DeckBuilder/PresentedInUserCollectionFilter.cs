/*
 * Passes only standalone cards, and when Value is true it also requires at least one copy in the
 * user's collection.
 */
using Assets.Scripts.Game.Data;

namespace Assets.Scripts.UI.SceneContollers.DeckBuilder
{
  public class PresentedInUserCollectionFilter : SingleElementFilter<bool, ICard>
  {
    public override bool IsFit(ICard card)
    {
      if (!Value || card.CountInUserCollection > 0)
        return card.IsStandalone;
      return false;
    }
  }
}
