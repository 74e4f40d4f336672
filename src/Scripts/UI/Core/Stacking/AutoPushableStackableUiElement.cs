using Assets.Scripts.Engine;

namespace Assets.Scripts.UI.Core.Stacking
{
    /// <summary>
    /// Pushes itself on the UI elements stack when created and pops itself when disposed, so its
    /// owner holds the input for exactly its own lifetime.
    /// </summary>
    public class AutoPushableStackableUiElement : StackableUiElement
    {
        public AutoPushableStackableUiElement()
        {
            SimpleSingleton<UiElementsStack>.Instance.PushUiElement(this);
        }
    }
}
