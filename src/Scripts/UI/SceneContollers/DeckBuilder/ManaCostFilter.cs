using Assets.Scripts.Game.Data;

namespace Assets.Scripts.UI.SceneContollers.DeckBuilder
{
  public class ManaCostFilter : SingleElementFilter<int, ICard>
  {
    /// <summary>
    /// -1 shows every cost. A value of 7 also takes every cost above 7, matching the last bar of
    /// the cost chart.
    /// </summary>
    public override bool IsFit(ICard card)
    {
      if (Value != -1 && card.Cost != Value)
        return Value == 7 && card.Cost > 7;
      return true;
    }
  }
}
