/*
 * Holds the callback type that receives a selected deck.
 */
using Assets.Scripts.Game.Data;

namespace Assets.Scripts.UI.SceneContollers.Common
{
    public class DeckSelectorTypes
    {
        public delegate void DeckAction(Deck selectedDeck);
    }
}
