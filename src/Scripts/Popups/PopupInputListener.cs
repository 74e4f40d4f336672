/*
 * Input listener for popups that reacts only to Escape: a Press of that key runs the
 * CloseLastPopup button command with empty data. Wheel input, mouse input and any other Escape
 * action type are ignored.
 */
using Assets.Dependencies;
using Assets.Scripts.Events;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Game.Meta;
using Assets.Scripts.UI.Core.ButtonCommands;
using UnityEngine;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.InputHandlers;

namespace Assets.Scripts.Popups
{

    public class PopupInputListener : IInputListener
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
                    // Closing goes through the shared command storage, using the same command type
                    // any CloseLastPopup button would use.
                    GlobalRoot.Instance.ButtonCommandsStorage.Execute(ButtonCommandTypes.CloseLastPopup, CustomObject.Empty);
                }
            }
        }

        public void HandleMouseAction(ActionTypes actionType, MouseButtonTypes mouseButtonType, Vector2 mousePosition)
        {

        }

    }
}
