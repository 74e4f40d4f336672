/*
 * Sorts cards by whether they are hero skills: Cards keeps the cards that are not skills, Modules
 * keeps only skills, and any other value keeps every card.
 */
using Assets.Scripts.Game.Data;

namespace Assets.Scripts.UI.SceneContollers.DeckBuilder
{
  public class CardModuleFilter : SingleElementFilter<CardModuleFilterType, ICard>
  {
    public override bool IsFit(ICard card)
    {
      switch (Value)
      {
        case CardModuleFilterType.Cards:
          return !card.IsHeroSkill;
        case CardModuleFilterType.Modules:
          return card.IsHeroSkill;
        default:
          return true;
      }
    }
  }
}
