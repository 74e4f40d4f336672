/*
 * Marks a lost battle for the popup's Defeat child, whose state names come out as Defeat_Enabled
 * and Defeat_Disabled, with empty text.
 */
namespace Assets.Scripts.Game.UserStateModification
{
    /// <summary>
    /// The battle was lost.
    /// </summary>
    public class DefeatModificationItem : UserStateModificationItem
    {
        public DefeatModificationItem()
            : base("Defeat")
        {
        }

        public override string ValueText
        {
            get { return string.Empty; }
        }
    }
}
