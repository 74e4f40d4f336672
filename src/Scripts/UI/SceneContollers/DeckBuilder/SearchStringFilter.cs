/*
 * Passes a card if the search text, ignoring case, is found in its name or description, or equals
 * its rarity name, its group or its translated type. Empty search text passes every card.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;

namespace Assets.Scripts.UI.SceneContollers.DeckBuilder
{
  public class SearchStringFilter : SingleElementFilter<string, ICard>
  {
    public override bool IsFit(ICard card)
    {
      if (!string.IsNullOrEmpty(Value) && !card.Name.ToLower().Contains(Value.ToLower()) && ((SimpleSingleton<RarityStorage>.Instance.GetName(card.Quality) == null || !(SimpleSingleton<RarityStorage>.Instance.GetName(card.Quality).ToLower() == Value.ToLower())) && (!card.Description.ToLower().Contains(Value.ToLower()) && !(card.Group.ToLower() == Value.ToLower()))))
        return card.CardTypeTranslated.ToLower() == Value.ToLower();
      return true;
    }
  }
}
