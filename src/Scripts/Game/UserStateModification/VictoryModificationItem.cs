/*
 * Marks a won battle for the popup's Victory child, shown with no text because ValueText is always
 * empty.
 */
namespace Assets.Scripts.Game.UserStateModification
{
    /// <summary>
    /// The battle was won.
    /// </summary>
    public class VictoryModificationItem : UserStateModificationItem
    {
        public VictoryModificationItem()
            : base("Victory")
        {
        }

        public override string ValueText
        {
            get { return string.Empty; }
        }
    }
}
