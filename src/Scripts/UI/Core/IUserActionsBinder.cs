/*
 * Declares how a UI element binds input. Key and on-screen control bindings are set or removed per
 * key and phase or per control, each taking a plain action, a ButtonCommandTypes command, or a
 * command with CustomObject user data. Wheel and mouse handlers are added and removed as single
 * delegates.
 */
using System;
using Assets.Scripts.Engine.InputHandlers;
using Assets.Scripts.Events;
using Assets.Scripts.Game.Touches;
using Assets.Scripts.UI.Core.ButtonCommands;
using Assets.Scripts.UI.Core.UiInfluence;
using UnityEngine;

namespace Assets.Scripts.UI.Core
{
    /// <summary>
    /// Binds keys, mouse buttons, the wheel and on-screen controls of one UI element to handlers or
    /// button commands.
    /// </summary>
    public interface IUserActionsBinder : IDisposable
    {
        TouchController TouchController { get; }

        void OverrideKeyListener(KeyCode keyCode, ActionTypes actionType, Action action);

        void OverrideKeyListener(KeyCode keyCode, ActionTypes actionType, ButtonCommandTypes commandType);

        void OverrideKeyListener(KeyCode keyCode, ActionTypes actionType, ButtonCommandTypes commandType, CustomObject userData);

        void RemoveKeyListener(KeyCode keyCode, ActionTypes actionType);

        void AddWheelListener(InputActions.ScrollWheelAction action);

        void RemoveWheelListener(InputActions.ScrollWheelAction action);

        void RemoveAllWheelListener();

        void AddMouseListener(MouseButtonTypes mouseButtonType, ActionTypes actionType, Action<Vector2> action);

        /// <summary>
        /// Removal matches by delegate equality, so passing the same method group on the same
        /// object as when subscribing finds the handler.
        /// </summary>
        void RemoveMouseListener(MouseButtonTypes mouseButtonType, ActionTypes actionType, Action<Vector2> action);

        void RemoveAllMouseListeners(MouseButtonTypes mouseButtonType, ActionTypes actionType);

        void OverrideUiInfluenceListener(IUiInfluence uiInfluence, Action action);

        void OverrideUiInfluenceListener(IUiInfluence uiInfluence, ButtonCommandTypes commandType);

        void OverrideUiInfluenceListener(IUiInfluence uiInfluence, ButtonCommandTypes commandType, CustomObject userData);

        void RemoveUiInfluenceListener(IUiInfluence uiInfluence);

        /// <summary>
        /// The generic overloads bind controls that produce a value of type T and hand that value
        /// to the handler.
        /// </summary>
        void OverrideUiInfluenceListener<T>(IUiInfluence<T> uiInfluence, Action<T> action);

        void RemoveUiInfluenceListener<T>(IUiInfluence<T> uiInfluence);
    }
}
