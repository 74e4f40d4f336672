namespace Assets.Scripts.Game.Data
{
    /// <summary>
    /// One entry of the card collection, a card or a hero skill (module), as the deck builder,
    /// the filters and the dispersion screen see it.
    /// </summary>
    public interface ICard
    {
        string StringId { get; }

        string Name { get; }

        string Description { get; }

        string Group { get; }

        string CardType { get; }

        string CardTypeTranslated { get; }

        string Faction { get; }

        string Quality { get; }

        int Cost { get; }

        int MaxCount { get; }

        int CountInUserCollection { get; }

        int DisenchantCost { get; }

        int CreateCost { get; }

        bool IsSpell { get; }

        bool IsHeroSkill { get; }

        bool IsDispersible { get; }

        bool IsStandalone { get; }

        IPlayerCardCollectionInfo CollectionInfo { get; }
    }
}
