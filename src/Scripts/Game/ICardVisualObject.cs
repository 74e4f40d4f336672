using UnityEngine;

namespace Assets.Scripts.Game
{
    /// <summary>
    /// A card or module view in the collection field: its root object and the owned-count label.
    /// </summary>
    public interface ICardVisualObject
    {
        GameObject CardGameObject { get; }

        /// <summary>
        /// A negative count hides the label.
        /// </summary>
        void SetCountInUserCollection(int count);
    }
}
