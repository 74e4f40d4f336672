/*
 * Carries a gained card or module and its number of copies to the popup's NewCard child.
 */
using Assets.Scripts.Game.Data;

namespace Assets.Scripts.Game.UserStateModification
{
    /// <summary>
    /// Copies of a card or module (hero skill) gained.
    /// </summary>
    public class NewCardModificationItem : UserStateModificationItem
    {
        public NewCardModificationItem(ICard card, int count)
            : base("NewCard")
        {
            Card = card;
            Count = count;
        }

        public ICard Card { get; private set; }

        public int Count { get; private set; }

        public override string ValueText
        {
            // Card.Name is read directly, so Card must be set. A card named Scout with count 3
            // reads "Scout x3", with no plus sign.
            get { return Card.Name + " x" + Count; }
        }
    }
}
