using Assets.Scripts.Game.Data;

namespace Assets.Scripts.UI.SceneContollers.DeckBuilder
{
  public class IdFilter : SingleElementFilter<string, ICard>
  {
    /// <summary>
    /// An empty value lets every card through. Otherwise only an exact id match passes.
    /// </summary>
    public override bool IsFit(ICard card)
    {
      if (!string.IsNullOrEmpty(Value))
        return Value == card.StringId;
      return true;
    }
  }
}
