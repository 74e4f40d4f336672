/*
 * Limits cards to the current deck's hero faction plus cards whose faction is "neutral" in any
 * case. With no deck or no hero, every card passes.
 */
using Assets.Scripts.Game.Data;

namespace Assets.Scripts.UI.SceneContollers.DeckBuilder
{
  public class DeckFilter : SingleElementFilter<Deck, ICard>
  {
    public override bool IsFit(ICard card)
    {
      if (Value != null && Value.Hero != null && card.Faction != Value.Hero.Faction)
      {
        if (card.Faction == null)
          return false;
        return "neutral" == card.Faction.ToLower();
      }
      return true;
    }
  }
}
