namespace Assets.Scripts.Game.UserStateModification
{
    /// <summary>
    /// The commander of a faction gained experience: level (with its fraction of experience) before
    /// and after, and the whole level reached.
    /// </summary>
    public class HeroExpModificationItem : UserStateModificationItem
    {
        public HeroExpModificationItem(double oldLevel, double newLevel, int level, string faction)
            : base("HeroExp")
        {
            OldLevel = oldLevel;
            NewLevel = newLevel;
            Level = level;
            Faction = faction;
        }

        public double OldLevel { get; private set; }

        public double NewLevel { get; private set; }

        public int Level { get; private set; }

        public string Faction { get; private set; }

        public override string ValueText
        {
            get { return string.Empty + Level; }
        }
    }
}
