/*
 * Routes input for one stackable UI element through a StackableUiInputListener built from that
 * element, and builds a TouchController on top of the same listener. Key, wheel and mouse bindings
 * are passed straight to the listener. Key and UI-influence bindings take either a plain Action or
 * a button command type. A command type is wrapped in a closure that calls the command storage's
 * Execute with user data when the binding fires. UI-influence bindings skip the listener and
 * register on the IUiInfluence object itself.
 */
using System;
using Assets.Scripts.Engine.InputHandlers;
using static Assets.Scripts.Engine.InputHandlers.InputActions;
using Assets.Scripts.Events;
using Assets.Scripts.Game.Touches;
using Assets.Scripts.UI.Core.ButtonCommands;
using Assets.Scripts.UI.Core.Stacking;
using Assets.Scripts.UI.Core.UiInfluence;
using UnityEngine;

namespace Assets.Scripts.UI.Core
{
	public class UserActionsBinder : IDisposable, IUserActionsBinder
	{
		private StackableUiInputListener _stackableUiInputListener;
		private IButtonCommandsStorage _buttonCommandsStorage;
		private TouchController _touchController;


		public UserActionsBinder(IStackableUiElement relatedUiElement, IButtonCommandsStorage buttonCommandsStorage)
		{
			_stackableUiInputListener = new StackableUiInputListener(relatedUiElement);
			_buttonCommandsStorage = buttonCommandsStorage;
			// The touch controller is given the listener, so the listener has to exist first.
			_touchController = new TouchController(_stackableUiInputListener);
		}

		public TouchController TouchController
		{
			get { return _touchController; }
		}

		public void OverrideKeyListener(KeyCode keyCode, ActionTypes actionType, Action action)
		{
			_stackableUiInputListener.OverrideKeyAction(keyCode, actionType, action);
		}

		public void OverrideKeyListener(KeyCode keyCode, ActionTypes actionType, ButtonCommandTypes commandType)
		{
			// With no user data given, CustomObject.Empty is passed to the command.
			OverrideKeyListener(keyCode, actionType, commandType, CustomObject.Empty);
		}

		public void OverrideKeyListener(KeyCode keyCode, ActionTypes actionType, ButtonCommandTypes commandType, CustomObject userData)
		{
			// commandType and userData are captured now, but the storage runs the command only
			// when the key action fires.
			OverrideKeyListener(keyCode, actionType, () => _buttonCommandsStorage.Execute(commandType, userData));
		}

		public void RemoveKeyListener(KeyCode keyCode, ActionTypes actionType)
		{
			_stackableUiInputListener.RemoveKeyAction(keyCode, actionType);
		}

		public void AddWheelListener(ScrollWheelAction action)
		{
			_stackableUiInputListener.AddWheelListener(action);
		}

		public void RemoveWheelListener(ScrollWheelAction action)
		{
			_stackableUiInputListener.RemoveWheelListener(action);
		}

		public void RemoveAllWheelListener()
		{
			_stackableUiInputListener.RemoveAllWheelListeners();
		}

		public void AddMouseListener(MouseButtonTypes mouseButtonType, ActionTypes actionType, Action<Vector2> action)
		{
			_stackableUiInputListener.AddMouseListener(mouseButtonType, actionType, action);
		}

		public void RemoveMouseListener(MouseButtonTypes mouseButtonType, ActionTypes actionType, Action<Vector2> action)
		{
			_stackableUiInputListener.RemoveMouseListener(mouseButtonType, actionType, action);
		}

		public void RemoveAllMouseListeners(MouseButtonTypes mouseButtonType, ActionTypes actionType)
		{
			_stackableUiInputListener.RemoveAllMouseActions(mouseButtonType, actionType);
		}

		public void OverrideUiInfluenceListener(IUiInfluence uiInfluence, Action action)
		{
			// Registration goes to the influence object, not through the listener, so Dispose does
			// not unregister these bindings and RemoveUiInfluenceListener must be called for that.
			uiInfluence.Register(action);
		}

		public void OverrideUiInfluenceListener(IUiInfluence uiInfluence, ButtonCommandTypes commandType)
		{
			OverrideUiInfluenceListener(uiInfluence, commandType, CustomObject.Empty);
		}

		public void OverrideUiInfluenceListener(IUiInfluence uiInfluence, ButtonCommandTypes commandType, CustomObject userData)
		{
			OverrideUiInfluenceListener(uiInfluence, () => _buttonCommandsStorage.Execute(commandType, userData));
		}

		public void RemoveUiInfluenceListener(IUiInfluence uiInfluence)
		{
			// Unregister takes no action argument, so removal works per influence object, not per
			// action.
			uiInfluence.Unregister();
		}

		public void OverrideUiInfluenceListener<T>(IUiInfluence<T> uiInfluence, Action<T> action)
		{
			uiInfluence.Register(action);
		}

		public void RemoveUiInfluenceListener<T>(IUiInfluence<T> uiInfluence)
		{
			uiInfluence.Unregister();
		}

		public void Dispose()
		{
			// The touch controller is disposed before the listener it was built on.
			_touchController.Dispose();
			_stackableUiInputListener.Dispose();
		}
	}
}
