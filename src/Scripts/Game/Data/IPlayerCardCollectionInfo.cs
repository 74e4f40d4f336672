using System.Collections.Generic;

namespace Assets.Scripts.Game.Data
{
    /// <summary>
    /// The player's owned copies, keyed by the card's or skill's unique string id.
    /// </summary>
    public interface IPlayerCardCollectionInfo
    {
        Dictionary<string, int> CountInCollection { get; }
    }
}
