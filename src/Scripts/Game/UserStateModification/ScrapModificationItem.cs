/*
 * Carries the scrap gained to the popup's Scrap child. Amount shows 50 as +50, and a negative
 * change keeps its minus.
 */
namespace Assets.Scripts.Game.UserStateModification
{
    /// <summary>
    /// Scrap gained.
    /// </summary>
    public class ScrapModificationItem : UserStateModificationItem
    {
        public ScrapModificationItem(int scrap)
            : base("Scrap")
        {
            Scrap = scrap;
        }

        public int Scrap { get; private set; }

        public override string ValueText
        {
            get { return Amount(Scrap); }
        }
    }
}
