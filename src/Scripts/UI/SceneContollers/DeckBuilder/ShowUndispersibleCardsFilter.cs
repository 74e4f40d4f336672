/*
 * When Value is false only dispersible cards pass; when Value is true every card passes.
 */
using Assets.Scripts.Game.Data;

namespace Assets.Scripts.UI.SceneContollers.DeckBuilder
{
  public class ShowUndispersibleCardsFilter : SingleElementFilter<bool, ICard>
  {
    public override bool IsFit(ICard card)
    {
      if (!Value)
        return card.IsDispersible;
      return true;
    }
  }
}
