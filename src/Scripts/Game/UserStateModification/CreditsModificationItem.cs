/*
 * Carries the credits gained to the popup's Credits child. Amount turns 100 into +100, shows 0 as
 * 0, and keeps the minus on a negative value.
 */
namespace Assets.Scripts.Game.UserStateModification
{
    /// <summary>
    /// Credits gained.
    /// </summary>
    public class CreditsModificationItem : UserStateModificationItem
    {
        public CreditsModificationItem(int credits)
            : base("Credits")
        {
            Credits = credits;
        }

        public int Credits { get; private set; }

        public override string ValueText
        {
            get { return Amount(Credits); }
        }
    }
}
