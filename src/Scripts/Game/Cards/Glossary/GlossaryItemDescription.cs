namespace Assets.Scripts.Game.Cards.Glossary
{
    /// <summary>
    /// One glossary line of a card preview: the effect key and its rules text.
    /// </summary>
    public class GlossaryItemDescription
    {
        public GlossaryItemDescription(string effectKey, string description)
        {
            EffectKey = effectKey;
            Description = description;
        }

        public string EffectKey { get; private set; }

        public string Description { get; private set; }
    }
}
