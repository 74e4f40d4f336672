/*
 * Keeps the cards whose faction contains the filter text, ignoring case. A null or empty filter
 * keeps every card, and a card with no faction is dropped.
 */
using Assets.Scripts.Game.Data;

namespace Assets.Scripts.UI.SceneContollers.DeckBuilder
{
  public class FactionFilter : SingleElementFilter<string, ICard>
  {
    public override bool IsFit(ICard card)
    {
      if (!string.IsNullOrEmpty(Value))
      {
        if (card.Faction == null)
          return false;
        return card.Faction.ToLower().Contains(Value.ToLower());
      }
      return true;
    }
  }
}
