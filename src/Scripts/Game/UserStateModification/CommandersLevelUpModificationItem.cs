/*
 * Carries the level all commanders reached to the popup's CommandersLevelUp child.
 */
namespace Assets.Scripts.Game.UserStateModification
{
    /// <summary>
    /// All commanders raised to this level.
    /// </summary>
    public class CommandersLevelUpModificationItem : UserStateModificationItem
    {
        public CommandersLevelUpModificationItem(int level)
            : base("CommandersLevelUp")
        {
            Level = level;
        }

        public int Level { get; private set; }

        public override string ValueText
        {
            // Joining to string.Empty turns the int into text without Amount's plus sign, so level
            // 5 reads 5.
            get { return string.Empty + Level; }
        }
    }
}
