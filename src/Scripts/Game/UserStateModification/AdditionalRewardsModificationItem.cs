namespace Assets.Scripts.Game.UserStateModification
{
    /// <summary>
    /// Announces the additional rewards of a captured raid planet.
    /// </summary>
    public class AdditionalRewardsModificationItem : UserStateModificationItem
    {
        public AdditionalRewardsModificationItem()
            : base("AdditionalRewards")
        {
        }

        public override string ValueText
        {
            get { return string.Empty; }
        }
    }
}
