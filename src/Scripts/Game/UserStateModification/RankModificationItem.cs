using Assets.Scripts.Game.Data;

namespace Assets.Scripts.Game.UserStateModification
{
    /// <summary>
    /// The ranked position changed after a battle: rank and stars before and after.
    /// </summary>
    public class RankModificationItem : UserStateModificationItem
    {
        public RankModificationItem(Result.State oldRank, Result.State newRank)
            : base("Rank")
        {
            OldRank = oldRank;
            NewRank = newRank;
        }

        public Result.State OldRank { get; private set; }

        public Result.State NewRank { get; private set; }

        public override string ValueText
        {
            get { return NewRank.Rank + " (" + NewRank.Stars + ")"; }
        }
    }
}
