using Assets.Scripts.Engine;
using Assets.Scripts.Localization;

namespace Assets.Scripts.Game.UserStateModification
{
    /// <summary>
    /// Opens the list of a bought starter pack's (DLC's) rewards.
    /// </summary>
    public class DLCRewardsModificationItem : UserStateModificationItem
    {
        public DLCRewardsModificationItem(string dlcName)
            : base("DLCRewards")
        {
            DLCName = dlcName;
        }

        public string DLCName { get; private set; }

        public override string ValueText
        {
            get { return SimpleSingleton<Strings>.Instance.GetString(DLCName); }
        }
    }
}
