using System;

namespace Assets.Scripts.UI.Core.Stacking
{
    /// <summary>
    /// A layer of the UI that gets input only while it is on top of the UI elements stack.
    /// </summary>
    public interface IStackableUiElement : IDisposable
    {
        bool IsOnTop { get; }

        /// <summary>
        /// Raised with the new value whenever IsOnTop changes.
        /// </summary>
        event Action<bool> IsOnTopStateChanged;
    }
}
