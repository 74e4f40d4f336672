using System;
using Assets.Scripts.Engine;

namespace Assets.Scripts.UI.Core.Stacking
{
    /// <summary>
    /// Plain stackable element. UiElementsStack sets IsOnTop as elements are pushed and popped; an
    /// element that is never pushed can be put on top by hand and stays there.
    /// </summary>
    public class StackableUiElement : IStackableUiElement
    {
        private bool _isOnTop;

        public event Action<bool> IsOnTopStateChanged;

        public bool IsOnTop
        {
            get { return _isOnTop; }
            set
            {
                if (_isOnTop == value)
                {
                    return;
                }

                _isOnTop = value;

                var handler = IsOnTopStateChanged;
                if (handler != null)
                {
                    handler(_isOnTop);
                }
            }
        }

        /// <summary>
        /// Takes the element off the stack if it is still there, so the element below gets the
        /// input back.
        /// </summary>
        public virtual void Dispose()
        {
            SimpleSingleton<UiElementsStack>.Instance.PopUiElement(this);
            IsOnTop = false;
        }
    }
}
