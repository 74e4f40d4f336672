using UnityEngine;

namespace Assets.Scripts.Engine.InputHandlers
{
    /// <summary>
    ///     Empty input listener for subscription to global input tick.
    /// </summary>
    public class EmptyInputListener : IInputListener
    {
        #region IInputListener

        /// <summary>
        ///     Input action.
        /// </summary>
        public void HandleWheelAction(float axis)
        {
        }

        /// <summary>
        ///     Input action.
        /// </summary>
        public void HandleKeyAction(ActionTypes actionType, KeyCode keyCode)
        {
        }

        /// <summary>
        ///     Input action.
        /// </summary>
        public void HandleMouseAction(ActionTypes actionType, MouseButtonTypes mouseButtonType, Vector2 mousePosition)
        {
        }

        #endregion
    }
}
