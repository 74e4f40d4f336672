/*
 * Carries the fleets gained in a raid to the popup's Fleets child. Its text comes from Amount, so
 * 2 fleets read +2 and 0 reads 0.
 */
namespace Assets.Scripts.Game.UserStateModification
{
    /// <summary>
    /// Fleets gained in a raid.
    /// </summary>
    public class FleetsModificationItem : UserStateModificationItem
    {
        public FleetsModificationItem(int fleets)
            : base("Fleets")
        {
            Fleets = fleets;
        }

        public int Fleets { get; private set; }

        public override string ValueText
        {
            get { return Amount(Fleets); }
        }
    }
}
