/*
 * Base for scene root behaviours. Awake takes the command storage and events manager from
 * GlobalRoot, announces SceneOpened with the concrete subclass type, and creates the stackable UI
 * element and a UserActionsBinder over it. It then calls OnConstruct, RegisterKeyActions and
 * RegisterUiInfluences in that order. OnDestroy tears down in reverse, and Update forwards to
 * OnUpdate.
 */
using Assets.Dependencies;
using Assets.Scripts.Events;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Core.ButtonCommands;
using Assets.Scripts.UI.Core.Stacking;
using UnityEngine;

namespace Assets.Scripts.UI.SceneContollers.Core {
	public abstract class BaseSceneRoot : MonoBehaviour {
		private UserActionsBinder _userActionsBinder;

		protected UserActionsBinder UserActionsBinder {
			get {
				return _userActionsBinder;
			}
		}

		protected IStackableUiElement StackableUiElement {
			get;
			private set;
		}

		protected IButtonCommandsStorage CommandsStorage {
			get;
			private set;
		}

		protected IEventsManager EventsManager {
			get;
			private set;
		}

		private void Awake() {
			CommandsStorage = GlobalRoot.Instance.ButtonCommandsStorage;
			EventsManager = GlobalRoot.Instance.EventsManager;
			EventsManager.Notify( EventTypes.SceneOpened, new CustomObject( GetType() ) );

			// The element must exist before the binder, and both before the subclass hooks, so the
			// hooks can use UserActionsBinder and StackableUiElement.
			StackableUiElement = CreateUiElement();
			_userActionsBinder = new UserActionsBinder( StackableUiElement, CommandsStorage );

			OnConstruct();

			RegisterKeyActions();
			RegisterUiInfluences();
		}
		protected abstract void OnConstruct();
		protected abstract void RegisterKeyActions();
		protected abstract void RegisterUiInfluences();

		protected virtual IStackableUiElement CreateUiElement() {
			return new AutoPushableStackableUiElement();
		}

		protected virtual void ReleaseUiElement( IStackableUiElement uiElement ) {
			uiElement.Dispose();
		}

		/// <summary>
		/// The binder is disposed before its element is released, then the subclass cleans up last.
		/// </summary>
		private void OnDestroy() {
			_userActionsBinder.Dispose();
			ReleaseUiElement( StackableUiElement );
			OnDestruct();
		}
		protected abstract void OnDestruct();

		private void Update() {
			OnUpdate();
		}
		protected abstract void OnUpdate();
	}
}
