/*
 * Carries the number of boosters gained to the rewards popup's Boosters child. Amount turns 3 into
 * +3, and 0 stays 0.
 */
namespace Assets.Scripts.Game.UserStateModification
{
    /// <summary>
    /// Boosters gained.
    /// </summary>
    public class BoostersModificationItem : UserStateModificationItem
    {
        public BoostersModificationItem(int boosters)
            : base("Boosters")
        {
            Boosters = boosters;
        }

        public int Boosters { get; private set; }

        public override string ValueText
        {
            get { return Amount(Boosters); }
        }
    }
}
