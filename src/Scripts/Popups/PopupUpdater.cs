using System;
using System.Linq;
using Assets.Scripts.Engine;
using Assets.Scripts.UI.Core.Stacking;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Popups
{
    /// <summary>
    /// Per-frame helper for popups that close when the player presses outside them.
    /// </summary>
    public static class PopupUpdater
    {
        /// <summary>
        /// Calls closeAction on a left press that hits nothing of the popup the action belongs to.
        /// The popup must be the one on top: its UI element, when given, must be on top of the UI
        /// stack, and otherwise it must be the newest popup of PopupController.
        /// </summary>
        public static void CheckPressOutOfBounds(Action closeAction, IStackableUiElement relatedUiElement = null)
        {
            if (closeAction == null || !Input.GetMouseButtonDown(0))
            {
                return;
            }

            var popup = closeAction.Target as Component;
            if (popup == null)
            {
                return;
            }

            if (relatedUiElement != null)
            {
                if (!relatedUiElement.IsOnTop)
                {
                    return;
                }
            }
            else
            {
                var last = SimpleSingleton<PopupController>.Instance.GetLast();
                if (last != null && !popup.transform.IsChildOf(last.transform))
                {
                    return;
                }
            }

            if (EventSystem.current != null && RaycastUtils.GetRaycastedCanvasObjects(Input.mousePosition).Any(go => go.transform.IsChildOf(popup.transform)))
            {
                return;
            }

            closeAction();
        }
    }
}
