/*
 * Input listener that calls RemovePopup on the PopupsController singleton when Escape is pressed
 * or when any mouse button is pressed, wherever the pointer is. PopupsController is a separate
 * type from PopupController and is reached through UnitySingleton. Wheel input is ignored.
 */
using Assets.Dependencies;

using Assets.Scripts.Engine;
using Assets.Scripts.Engine.InputHandlers;
using Assets.Scripts.UI.Core.ButtonCommands;
using UnityEngine;

namespace Assets.Scripts.Popups
{
    public class PopupsInputListener : IInputListener
    {
        public void HandleWheelAction(float axis)
        {
        }

        public void HandleKeyAction(ActionTypes actionType, KeyCode keyCode)
        {
            if (keyCode == KeyCode.Escape)
            {
                if (actionType == ActionTypes.Press)
                {
                    UnitySingleton<PopupsController>.Instance.RemovePopup();
                }
            }
        }

        public void HandleMouseAction(ActionTypes actionType, MouseButtonTypes mouseButtonType, Vector2 mousePosition)
        {
            if (actionType == ActionTypes.Press)
            {
                UnitySingleton<PopupsController>.Instance.RemovePopup();
            }
        }
    }
}
