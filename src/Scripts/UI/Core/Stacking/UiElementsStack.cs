using System.Collections.Generic;
using Assets.Scripts.Engine;

namespace Assets.Scripts.UI.Core.Stacking
{
    /// <summary>
    /// Stack of UI layers; only the top element has IsOnTop set, so only its input listeners get
    /// input.
    /// </summary>
    public class UiElementsStack : SimpleSingleton<UiElementsStack>
    {
        private readonly List<StackableUiElement> _elements = new List<StackableUiElement>();

        /// <summary>
        /// An element pushed again is moved to the top instead of being added twice.
        /// </summary>
        public void PushUiElement(StackableUiElement element)
        {
            if (element == null)
            {
                return;
            }

            _elements.Remove(element);

            var previousTop = Top;
            _elements.Add(element);

            if (previousTop != null)
            {
                previousTop.IsOnTop = false;
            }
            element.IsOnTop = true;
        }

        /// <summary>
        /// Null pops the top element; any other element is taken out wherever it is. The element
        /// below a removed top comes back on top. Elements that are not on the stack are ignored.
        /// </summary>
        public void PopUiElement(StackableUiElement element)
        {
            if (_elements.Count == 0)
            {
                return;
            }

            var removed = element ?? Top;
            var wasTop = removed == Top;
            if (!_elements.Remove(removed))
            {
                return;
            }

            removed.IsOnTop = false;

            if (wasTop && Top != null)
            {
                Top.IsOnTop = true;
            }
        }

        public IStackableUiElement PeekUiElement()
        {
            return Top;
        }

        private StackableUiElement Top
        {
            get { return _elements.Count > 0 ? _elements[_elements.Count - 1] : null; }
        }
    }
}
