/*
 * Keeps the cards whose type contains the filter text, ignoring case. A null or empty filter keeps
 * every card, and a card with no type is dropped.
 */
using Assets.Scripts.Game.Data;

namespace Assets.Scripts.UI.SceneContollers.DeckBuilder
{
  public class CardTypeFilter : SingleElementFilter<string, ICard>
  {
    public override bool IsFit(ICard card)
    {
      if (!string.IsNullOrEmpty(Value))
      {
        if (card.CardType == null)
          return false;
        return card.CardType.ToLower().Contains(Value.ToLower());
      }
      return true;
    }
  }
}
