namespace Assets.Scripts.Game.Cards.Lore
{
    /// <summary>
    /// The lore panel text of a card: its name and its story text (empty when there is none).
    /// </summary>
    public class LoreItemDescription
    {
        public LoreItemDescription(string name, string description)
        {
            Name = name;
            Description = description;
        }

        public string Name { get; private set; }

        public string Description { get; private set; }
    }
}
