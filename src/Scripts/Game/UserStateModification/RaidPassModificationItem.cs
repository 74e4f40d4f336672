/*
 * Carries the raid tickets gained to the popup's RaidPass child. Amount adds a plus only for
 * positive counts, so 1 reads +1 and 0 reads 0.
 */
namespace Assets.Scripts.Game.UserStateModification
{
    /// <summary>
    /// Raid passes (tickets) gained.
    /// </summary>
    public class RaidPassModificationItem : UserStateModificationItem
    {
        public RaidPassModificationItem(int raidTickets)
            : base("RaidPass")
        {
            RaidTickets = raidTickets;
        }

        public int RaidTickets { get; private set; }

        public override string ValueText
        {
            get { return Amount(RaidTickets); }
        }
    }
}
