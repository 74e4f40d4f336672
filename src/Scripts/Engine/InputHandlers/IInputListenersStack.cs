using Assets.Scripts.UI.Core.Stacking;

namespace Assets.Scripts.Engine.InputHandlers
{
    /// <summary>
    /// Keeps input listeners paired with the UI elements they belong to and hands input only to
    /// those whose element is on top.
    /// </summary>
    public interface IInputListenersStack : IInputListener
    {
        void AddInputListener(IInputListener listener, IStackableUiElement relatedStackableElement);

        void RemoveInputListener(IInputListener listener);
    }
}
