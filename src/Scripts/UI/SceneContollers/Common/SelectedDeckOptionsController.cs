/*
 * Wires the share, edit, delete and copy deck buttons to their button commands. When a toggle
 * button for the extra options is present, it also builds a two-state animator: state 0 folds
 * every extra button onto the toggle's position, hides it and fades the background out, and state
 * 1 puts them back and fades it in. The toggle flips between the states. A left mouse press that
 * hits none of the managed objects folds them away. ShowOtherButtons and HideOtherButtons drive
 * the same animator, so they need the toggle to have existed at construction, because otherwise
 * _buttonsAnimator stays null.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Engine.InputHandlers;
using Assets.Scripts.Events;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Core.ButtonCommands;
using Assets.Scripts.UI.Core.PremadeAnimations;
using Assets.Scripts.UI.Core.UiInfluence;
using Assets.Scripts.UI.SceneContollers.ModeSelection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI.SceneContollers.Common {
	public class SelectedDeckOptionsController {
		private const float TRANSITION_DURATION = 0.2f;
		/// <summary>
		/// The extra buttons plus their background; a mouse press whose UI raycast lands on any of
		/// these leaves the menu open.
		/// </summary>
		private readonly HashSet<GameObject> _affectedGameObjects = new HashSet<GameObject>();
		private readonly TheAnimator _buttonsAnimator;

		public SelectedDeckOptionsController( UserActionsBinder actionsBinder, ISelectedDeckRelatedUi deckRelatedUi ) {
			actionsBinder.OverrideUiInfluenceListener( new ButtonPressedUiInfluence( deckRelatedUi.ShareDeckButton ), ButtonCommandTypes.ShareDeck );
			actionsBinder.OverrideUiInfluenceListener( new ButtonPressedUiInfluence( deckRelatedUi.EditDeckButton ), ButtonCommandTypes.EditDeck );
			actionsBinder.OverrideUiInfluenceListener( new ButtonPressedUiInfluence( deckRelatedUi.DeleteDeckButton ), ButtonCommandTypes.DeleteDeck );
			actionsBinder.OverrideUiInfluenceListener( new ButtonPressedUiInfluence( deckRelatedUi.CopyDeckButton ), ButtonCommandTypes.CopyDeck );

			// Without a toggle button only the four command bindings above are made and no
			// animator is created.
			if ( deckRelatedUi.ShowOtherButtonsButton != null ) {
				var otherButtons = new List<Button>();
				otherButtons.Add( deckRelatedUi.EditDeckButton );
				otherButtons.Add( deckRelatedUi.DeleteDeckButton );
				otherButtons.Add( deckRelatedUi.CopyDeckButton );
				otherButtons.Add( deckRelatedUi.ShareDeckButton );

				var showOtherButtonsTransform = deckRelatedUi.ShowOtherButtonsButton.GetComponent<RectTransform>();

				var showUnits = new List<IAnimatorStateUnit>();
				var hideUnits = new List<IAnimatorStateUnit>();
				foreach ( var button in otherButtons ) {
					// Any of the four buttons may be missing from the UI; a null one is neither
					// animated nor counted as a click target.
					if ( button == null ) {
						continue;
					}
					_affectedGameObjects.Add( button.gameObject );
					var rectTransformUnit = new RectTransformUnit( button.GetComponent<RectTransform>() );
					showUnits.Add( new GameObjectAnimatorStateUnit( button.gameObject, true, true ) );
					showUnits.Add( new TransformAnimatorStateUnit( rectTransformUnit, Vector2.zero, Vector2.zero, true ) );
					hideUnits.Add( new GameObjectAnimatorStateUnit( button.gameObject, true, false ) );
					// The hide offset moves the button onto the toggle, using the button's Pos as
					// read here: toggle at (0,0) and button at (0,120) gives (0,-120). The show
					// offset of zero returns it to its layout position.
					hideUnits.Add( new TransformAnimatorStateUnit( rectTransformUnit, Vector2.zero, showOtherButtonsTransform.anchoredPosition - rectTransformUnit.Pos, true ) );
				}

				_affectedGameObjects.Add( deckRelatedUi.DeckButtonsBackground.gameObject );
				// Activated once here; from then on visibility is driven only by the canvas group
				// alpha, 0 when hidden and 1 when shown.
				deckRelatedUi.DeckButtonsBackground.gameObject.SetActive( true );
				showUnits.Add( new CanvasGroupAnimatorStateUnit( deckRelatedUi.DeckButtonsBackground, 1 ) );
				hideUnits.Add( new CanvasGroupAnimatorStateUnit( deckRelatedUi.DeckButtonsBackground, 0 ) );

				var animatorStateUnits = new List<IAnimatorStateUnit>();
				// Index order is the contract: 0 is hidden and 1 is shown, which the toggle lambda
				// and both public methods assume.
				animatorStateUnits.Add( new CompositeAnimatorStateUnit( hideUnits.ToArray() ) );
				animatorStateUnits.Add( new CompositeAnimatorStateUnit( showUnits.ToArray() ) );

				_buttonsAnimator = new TheAnimator( animatorStateUnits );

				// 1 - CurrentState flips 0 to 1 and 1 to 0, so each press toggles the menu.
				actionsBinder.OverrideUiInfluenceListener( new ButtonPressedUiInfluence( deckRelatedUi.ShowOtherButtonsButton ), () => _buttonsAnimator.TransiteToNextState( 1 - _buttonsAnimator.CurrentState, TRANSITION_DURATION ) );
				// Raycasts all UI under Input.mousePosition (the lambda's mousePos argument is not
				// read) and collapses the menu when no hit is a managed object.
				actionsBinder.AddMouseListener( MouseButtonTypes.Left, ActionTypes.Down, mousePos => {
					var pointerEventData = new PointerEventData( EventSystem.current );
					pointerEventData.position = Input.mousePosition;

					var raycastResults = new List<RaycastResult>();
					EventSystem.current.RaycastAll( pointerEventData, raycastResults );

					if ( !raycastResults.Any( rr => _affectedGameObjects.Contains( rr.gameObject ) ) ) {
						_buttonsAnimator.TransiteToNextState( 0, TRANSITION_DURATION );
					}
				} );
			}
		}

		public void ShowOtherButtons() {
			_buttonsAnimator.TransiteToNextState( 1, TRANSITION_DURATION );
		}

		public void HideOtherButtons() {
			_buttonsAnimator.TransiteToNextState( 0, TRANSITION_DURATION );
		}
	}
}
