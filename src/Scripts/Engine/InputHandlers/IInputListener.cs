using UnityEngine;

namespace Assets.Scripts.Engine.InputHandlers
{
    /// <summary>
    /// Receiver of the input that InputListenersStack routes to the listeners of the top UI element.
    /// </summary>
    public interface IInputListener
    {
        void HandleWheelAction(float axis);

        void HandleKeyAction(ActionTypes actionType, KeyCode keyCode);

        void HandleMouseAction(ActionTypes actionType, MouseButtonTypes mouseButtonType, Vector2 mousePosition);
    }
}
