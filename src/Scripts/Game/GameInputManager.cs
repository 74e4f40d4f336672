/*
 * Turns mouse events into selecting, dragging, activating and previewing game units. Each bound
 * event raycasts for an active BaseGameUnit under the cursor, then UpdateSelectedUnit advances a
 * press, hold and release state machine and UpdatePreview decides what preview to show. A press
 * marks a candidate. Moving off the candidate makes it the selected unit and starts a drag. A
 * release tries to activate the selected unit and then unselects it, hands off to a follow-up unit
 * or keeps it. The candidate, selection, captured units and timers carry over between events, and
 * the listeners added in the constructor stay bound until Dispose removes them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.UI.Core.Stacking;
using Assets.Scripts.UI.Core;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Touches;
using Assets.Scripts.UI.SceneContollers.Game;
using Assets.Scripts.Utils;
using Assets.Scripts.Configs;
using Assets.Scripts.Engine.InputHandlers;

namespace Assets.Scripts.Game
{
	public class GameInputManager : IDisposable
	{
		/// <summary>
		/// Scales with screen width, e.g. 1920 / 50 gives 38.4 pixels of travel.
		/// </summary>
		private readonly float _distanceToStartDrag;
		private readonly float _timeToShowPreview;
		private readonly float _timeToShowPreviewOnHand;
		private readonly bool _isPreviewOnMouseOverNeeded;
		private readonly bool _isShowingHandStepNeeded;
		private readonly bool _currentPreviewUnitNeeded;
		private readonly bool _startDraggingOnlyWhileLeavingHand;
		private readonly bool _isInstantSelectingAvailable;
		private readonly bool _isSwitchingBetweenCardsAllowed;
		private readonly bool _isBlockDraggingWhileOnTheSameUnit;
		/// <summary>
		/// Both timers start in the constructor. _previewTimer is reset on every preview update
		/// made without a held press, and _mouseDownTimer is reset on each press.
		/// </summary>
		private TimerUnit _previewTimer = new TimerUnit(false);
		private TimerUnit _mouseDownTimer = new TimerUnit(false);
		private IUserActionsBinder _userActionsBinder;
		private GamePreviewManager _gamePreviewManager;
		private BaseGameUnit _selectedUnit;
		/// <summary>
		/// Units told DoWhenCaptured during the current selection; each gets DoWhenReleased when
		/// the selection ends.
		/// </summary>
		private List<BaseGameUnit> _capturedUnits = new List<BaseGameUnit>();
		private BaseGameUnit _selectedUnitCandidate;
		private bool _isDragging;
		private bool _mouseDown;
		/// <summary>
		/// Counts DisablePreviews calls not yet matched by EnablePreviews; hover previews show only
		/// while it is zero.
		/// </summary>
		private int _previewLockCount;
		private IHandState _handState;
		private Vector2 _initialMousePosition;
		private Vector2 _positionOnMouseDown;
		/// <summary>
		/// Counts releases since the current unit was selected; Select and Unselect reset it to 0.
		/// </summary>
		private int _iterationNumber;
		private BaseGameUnit _currentObjectForPreview;
		private BaseGameUnit _gameUnitOnMouseDown;
		private IStackableUiElement _uiElement;
		/// <summary>
		/// Set once a selection was attempted during the current press, even if TrySelect refused;
		/// it hides previews until the release or the next press.
		/// </summary>
		private bool _anyAction;
		/// <summary>
		/// Cursor position when the candidate was last set; the next candidate switch measures its
		/// sweep from here.
		/// </summary>
		private Vector2 _selectedUnitCandidatePosition;

		public GameInputManager(IUserActionsBinder userActionsBinder, GamePreviewManager previewManager, IHandState handState, IStackableUiElement uiElement)
		{
			_handState = handState;
			_userActionsBinder = userActionsBinder;
			_uiElement = uiElement;
			_gamePreviewManager = previewManager;
			_previewTimer.Start();
			_mouseDownTimer.Start();
			_isPreviewOnMouseOverNeeded = false;
			_distanceToStartDrag = Screen.width / 50f;
			_timeToShowPreview = TouchController.Instance.TimeOfLongTouch;
			_timeToShowPreviewOnHand = 0f;
			_isShowingHandStepNeeded = Versions.IsSmallScreen;
			_currentPreviewUnitNeeded = true;
			_isSwitchingBetweenCardsAllowed = true;
			_isInstantSelectingAvailable = false;
			_isBlockDraggingWhileOnTheSameUnit = true;
			userActionsBinder.AddMouseListener(MouseButtonTypes.Left, ActionTypes.Down, DoWhenMouseDown);
			userActionsBinder.AddMouseListener(MouseButtonTypes.Left, ActionTypes.Up, DoWhenMouseUp);
			userActionsBinder.AddMouseListener(MouseButtonTypes.Left, ActionTypes.Hold, DoWhenMouseMove);
			userActionsBinder.AddMouseListener(MouseButtonTypes.Left, ActionTypes.Over, DoWhenMouseOver);
			userActionsBinder.AddMouseListener(MouseButtonTypes.Right, ActionTypes.Down, CancelAllActions);
			uiElement.IsOnTopStateChanged += DoWhenStackStateChanged;
			UnselectUnit();
		}

		public bool UserActionInProgress
		{
			get
			{
				return _selectedUnit != null;
			}
		}

		/// <summary>
		/// While a unit is the candidate, its BoxCollider grows by 60 by 70. Replacing the
		/// candidate shrinks the old one first, so assigning the same unit again leaves its size
		/// unchanged. Changing the candidate only through this property keeps the sizes balanced.
		/// </summary>
		private BaseGameUnit SelectedUnitCandidate
		{
			get
			{
				return _selectedUnitCandidate;
			}
			set
			{
				if (_selectedUnitCandidate != null && _selectedUnitCandidate.GetComponent<BoxCollider>() != null)
				{
					_selectedUnitCandidate.GetComponent<BoxCollider>().size -= new Vector3(60, 70, 0);
				}

				_selectedUnitCandidate = value;

				if (_selectedUnitCandidate != null && _selectedUnitCandidate.GetComponent<BoxCollider>() != null)
				{
					_selectedUnitCandidate.GetComponent<BoxCollider>().size += new Vector3(60, 70, 0);
				}
			}
		}

		public BaseGameUnit SelectedUnit
		{
			get
			{
				return _selectedUnit;
			}
		}

		/// <summary>
		/// Units that open the hand use _timeToShowPreviewOnHand, which is 0, so their preview is
		/// due at once. Other units wait the long-touch time.
		/// </summary>
		private bool IsPreviewTime(BaseGameUnit unit)
		{
			if (unit != null)
			{
				return unit.IsOpensHand() ? _previewTimer.TimeFromStartup >= _timeToShowPreviewOnHand : _previewTimer.TimeFromStartup >= _timeToShowPreview;
			}
			return false;
		}

		public void ReleaseInput()
		{
			UnselectUnit();
		}

		/// <summary>
		/// Clamped at zero so surplus calls cannot make a later DisablePreviews ineffective.
		/// </summary>
		public void EnablePreviews()
		{
			_previewLockCount--;
			if (_previewLockCount < 0)
			{
				_previewLockCount = 0;
			}
		}

		public void DisablePreviews()
		{
			// Hides any visible preview at once rather than waiting for the next mouse event.
			_gamePreviewManager.ShowPreview(null, Vector2.zero);
			_previewLockCount++;
		}

		private void SetObjectForPreview(BaseGameUnit obj, Vector2 position, bool holding)
		{
			// Without a held press the timer restarts, so only units with a zero threshold can
			// show a preview then.
			if (!holding)
			{
				_previewTimer.Reset();
			}

			if (_currentObjectForPreview != obj)
			{
				// While a press is held, a null object does not clear the preview target, so
				// moving off a unit keeps its preview up.
				if (!_currentPreviewUnitNeeded || !holding || obj != null)
				{
					_currentObjectForPreview = obj;
				}
			}

			bool previewTime = IsPreviewTime(_currentObjectForPreview);

			if (previewTime)
			{
				// A candidate that asks to be dropped after its preview stops being the candidate,
				// so releasing over it will not select it.
				if (obj == SelectedUnitCandidate && obj != null && SelectedUnitCandidate.IsUnselectAfterShowingPreviewNeeded())
				{
					SelectedUnitCandidate = null;
				}

				_gamePreviewManager.ShowPreview(_currentObjectForPreview, position);
			}
			else
			{
				_gamePreviewManager.ShowPreview(null, Vector2.zero);
			}
		}

		/// <summary>
		/// Does nothing when nothing is selected. The selected unit and every captured unit are
		/// notified before the drag state is cleared.
		/// </summary>
		private void UnselectUnit()
		{
			if (_selectedUnit != null)
			{
				_selectedUnit.DoWhenUnselected();
				foreach (BaseGameUnit current in _capturedUnits)
				{
					current.DoWhenReleased(this);
				}

				_capturedUnits.Clear();
				_iterationNumber = 0;
				_selectedUnit = null;
				_isDragging = false;
				_initialMousePosition = Vector2.zero;
			}
		}

		private void SelectUnit(BaseGameUnit obj, Vector2 mousePosition)
		{
			// Any earlier selection is released first, so its captured units are notified before
			// the new unit takes over.
			UnselectUnit();

			_selectedUnit = obj;
			_iterationNumber = 0;
			_isDragging = false;
			_initialMousePosition = mousePosition;
		}

		private void StartDragging()
		{
			// On small screens a drag closes the hand view.
			if (_isShowingHandStepNeeded && _handState != null)
			{
				_handState.State = false;
			}

			_isDragging = true;
			_selectedUnit.DoWhenDragStarted();
			CaptureUnit(_selectedUnit);
		}

		private void CaptureUnit(BaseGameUnit obj)
		{
			_capturedUnits.Add(obj);
			obj.DoWhenCaptured(this);
		}

		private void DoWhenMouseOverGameUnit(BaseGameUnit objectUnderCursor, Vector2 mousePosition, ActionTypes type)
		{
			UpdateSelectedUnit(objectUnderCursor, mousePosition, type);
			UpdatePreview(SelectedUnitCandidate ?? objectUnderCursor, mousePosition, type);
		}

		private void TrySelectUnit(BaseGameUnit objectUnderCursor, Vector2 mousePosition)
		{
			// Selects only when nothing is selected, interaction is enabled and the unit is
			// interactable. The candidate is cleared even when TrySelect refuses.
			if (_selectedUnit == null)
			{
				if (NoSingleton<GameManager>.Instance.ConnectionHandler.InteractionEnabled())
				{
					if (objectUnderCursor != null && NoSingleton<GameManager>.Instance.IsUnitInteractable(objectUnderCursor))
					{
						_anyAction = true;
						if (objectUnderCursor.TrySelect())
						{
							SelectUnit(objectUnderCursor, mousePosition);
						}

						SelectedUnitCandidate = null;
					}
				}
			}
		}

		/// <summary>
		/// Because _isBlockDraggingWhileOnTheSameUnit is true, the distance test always passes. A
		/// drag is allowed once the cursor is over something other than the unit itself, or over
		/// nothing.
		/// </summary>
		private bool CanDrag(BaseGameUnit unit, BaseGameUnit objectUnderCursor, Vector2 startPosition, Vector2 currentPosition)
		{
			return unit != null && !_isDragging && (Vector2.Distance(startPosition, currentPosition) >= _distanceToStartDrag || _isBlockDraggingWhileOnTheSameUnit) && unit.IsDragPossible() && (!_isBlockDraggingWhileOnTheSameUnit || unit != objectUnderCursor);
		}

		private void UpdateSelectedUnit(BaseGameUnit objectUnderCursor, Vector2 mousePosition, ActionTypes type)
		{
			// Uses Input.mousePosition, not the parameter. limit is true above the bottom 20% of
			// the screen, e.g. y 300 on a 1080-pixel screen gives 0.28.
			var currentRatio = Input.mousePosition.y / Screen.height;
			var limit = currentRatio > 0.2f;

			switch (type)
			{
				case ActionTypes.Down:
					_anyAction = false;
					// On small screens, pressing anything that does not open the hand closes it.
					if (objectUnderCursor == null || !objectUnderCursor.IsOpensHand())
					{
						if (_isShowingHandStepNeeded && _handState != null)
						{
							_handState.State = false;
						}
					}
					_mouseDownTimer.Reset();
					_gameUnitOnMouseDown = objectUnderCursor;
					SelectedUnitCandidate = objectUnderCursor;
					_selectedUnitCandidatePosition = mousePosition;
					_positionOnMouseDown = mousePosition;

					if (_isInstantSelectingAvailable)
					{
						TrySelectUnit(objectUnderCursor, mousePosition);
					}

					_mouseDown = true;
					break;
				case ActionTypes.Hold:
				case ActionTypes.Over:
					bool cancelDrag = false;

					if (SelectedUnitCandidate != objectUnderCursor)
					{
						// The candidate switches between two hand-opening units only for a mostly
						// sideways move. For dx 100, dy 20: 100 × 0.25 = 25 > 20, so it switches.
						// For dy 30 it does not, and dragging is cancelled for this event.
						if (_isSwitchingBetweenCardsAllowed && objectUnderCursor != null && SelectedUnitCandidate != null && objectUnderCursor.IsOpensHand() && SelectedUnitCandidate.IsOpensHand())
						{
							if (Mathf.Abs(mousePosition.x - _selectedUnitCandidatePosition.x) * 0.25f > Math.Abs(mousePosition.y - _selectedUnitCandidatePosition.y))
							{
								SelectedUnitCandidate = objectUnderCursor;
								_selectedUnitCandidatePosition = mousePosition;
							}
							else
							{
								cancelDrag = true;
							}
						}
						else
						{
							// Leaving the candidate for a unit outside the hand may select it when
							// a drag is allowed. Either way the candidate is dropped.
							if (SelectedUnitCandidate != null && CanDrag(SelectedUnitCandidate, objectUnderCursor, _positionOnMouseDown, mousePosition))
							{
								TrySelectUnit(SelectedUnitCandidate, _positionOnMouseDown);
							}

							SelectedUnitCandidate = null;
						}
					}

					if (!cancelDrag && CanDrag(SelectedUnitCandidate, objectUnderCursor, _positionOnMouseDown, mousePosition))
					{
						TrySelectUnit(SelectedUnitCandidate, _positionOnMouseDown);
					}

					// The selected unit starts dragging once the cursor leaves it;
					// _initialMousePosition is the press position recorded by SelectUnit.
					if (CanDrag(_selectedUnit, objectUnderCursor, _initialMousePosition, mousePosition))
					{
						StartDragging();
					}
					if (_selectedUnit != null && _isDragging && _isDragging)
					{
						_selectedUnit.DoWhenDragInProgress(mousePosition, limit);
					}
					break;
				case ActionTypes.Up:
					_iterationNumber++;

					// A candidate that cannot be dragged is selected on release, so a plain click
					// selects it.
					if (SelectedUnitCandidate != null && !SelectedUnitCandidate.IsDragPossible())
					{
						TrySelectUnit(SelectedUnitCandidate, _positionOnMouseDown);
					}

					// Saved before activation, because UnselectUnit clears _isDragging.
					var startDragging = _isDragging;

					if (_selectedUnit != null)
					{
						var index = NoSingleton<GameManager>.Instance.GetIndexByPosition(_selectedUnit.DraggableUnit.transform.localPosition);

						BaseGameUnit unitToSelect = null;
						var result = _selectedUnit.TryActivate(limit, index, objectUnderCursor, ref unitToSelect);

						if (result == GameUnitOperationResult.Done)
						{
							// Copied before UnselectUnit clears the list, so these units can be
							// captured again by the follow-up unit.
							var capturedUnitsBefore = new List<BaseGameUnit>(_capturedUnits);

							UnselectUnit();

							if (unitToSelect != null)
							{
								SelectUnit(unitToSelect, mousePosition);
								StartDragging();

								foreach (var unit in capturedUnitsBefore)
								{
									CaptureUnit(unit);
								}

								// A spell handed off as the follow-up is activated again at once
								// with the same index and target.
								if (_selectedUnit != null && _selectedUnit.IsSpell())
								{
									result = _selectedUnit.TryActivate(limit, index, objectUnderCursor, ref unitToSelect);
									if (result == GameUnitOperationResult.Done)
									{
										UnselectUnit();
									}
								}
							}
						}

						if (result == GameUnitOperationResult.Failed)
						{
							// A failed activation keeps the selection only on the first release
							// within 0.2 seconds of the press while dragging. Any later release,
							// slower release or non-drag click unselects it.
							if (_iterationNumber > 1 || _mouseDownTimer.TimeFromStartup > 0.2f || _isDragging == false)
							{
								UnselectUnit();
							}
						}
					}

					// On small screens a short tap on a hand-opening unit opens the hand. This
					// needs no selection, no drag before the release and the same unit under the
					// cursor as at the press.
					if (_gameUnitOnMouseDown != null && _selectedUnit == null && objectUnderCursor == _gameUnitOnMouseDown
						&& _gameUnitOnMouseDown.IsOpensHand() && _mouseDownTimer.TimeFromStartup < TouchController.Instance.TimeOfLongTouch
						&& !startDragging && _isShowingHandStepNeeded && _handState != null)
					{
						_handState.State = true;
					}

					_mouseDown = false;
					_anyAction = false;
					// Goes through the property so the candidate's collider shrinks back.
					SelectedUnitCandidate = null;
					break;
			}
		}

		private void DoWhenStackStateChanged(bool state)
		{
		}

		private void UpdatePreview(BaseGameUnit objectUnderCursor, Vector2 mousePosition, ActionTypes type)
		{
			// Hover previews need a held press, or hover previews turned on, and no open preview
			// locks.
			var canPreviewBusy = (_mouseDown || _isPreviewOnMouseOverNeeded) && _previewLockCount == 0;

			// Preview overrides in GameConfig take priority over any hover preview and skip the
			// rest of the checks.
			if (GameConfig.Instance.PreviewCard != null)
			{
				_gamePreviewManager.ShowPreview(GameConfig.Instance.PreviewCard.Card, mousePosition);
				return;
			}

			if (GameConfig.Instance.PreviewUnit != null)
			{
				_gamePreviewManager.ShowPreview(GameConfig.Instance.PreviewUnit.Unit, Vector2.zero);
				return;
			}

			canPreviewBusy = canPreviewBusy && !NoSingleton<GameManager>.Instance.AnythingBlocksInput()
							 && !NoSingleton<GameManager>.Instance.ChoicesOnScene && NoSingleton<GameManager>.Instance.IsUnitInteractable(objectUnderCursor)
							 && _selectedUnit == null && !_anyAction;

			if (objectUnderCursor != null && objectUnderCursor.IsNeedPreview() && canPreviewBusy == true)
			{
				SetObjectForPreview(objectUnderCursor, mousePosition, canPreviewBusy);
			}
			else
			{
				SetObjectForPreview(null, mousePosition, canPreviewBusy);
			}
		}

		private void ExecuteMouseAction(Vector2 mousePosition, ActionTypes type)
		{
			BaseGameUnit baseGameUnit = null;
			// Casts from the layer-0 tk2d camera up to 2000 units. A hit on an inactive unit
			// counts as nothing under the cursor.
			Ray ray = tk2dCamera.CameraForLayer(0).GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
			RaycastHit raycastHit;

			if (Physics.Raycast(ray, out raycastHit, 2000f))
			{
				baseGameUnit = raycastHit.collider.gameObject.GetComponent<BaseGameUnit>();
				if (baseGameUnit != null && !baseGameUnit.IsActive())
				{
					baseGameUnit = null;
				}
			}

			DoWhenMouseOverGameUnit(baseGameUnit, mousePosition, type);
		}

		private void DoWhenMouseDown(Vector2 mousePosition)
		{
			ExecuteMouseAction(mousePosition, ActionTypes.Down);
		}

		private void DoWhenMouseUp(Vector2 mousePosition)
		{
			ExecuteMouseAction(mousePosition, ActionTypes.Up);
		}

		private void DoWhenMouseMove(Vector2 mousePosition)
		{
			ExecuteMouseAction(mousePosition, ActionTypes.Hold);
		}

		private void DoWhenMouseOver(Vector2 mousePosition)
		{
			ExecuteMouseAction(mousePosition, ActionTypes.Over);
		}

		private void CancelAllActions(Vector2 mousePosition)
		{
			// A right-button press drops the current selection and releases its captured units.
			UnselectUnit();
		}

		public void Dispose()
		{
			// Removes the same five listeners added in the constructor, plus the stack-state
			// handler.
			_uiElement.IsOnTopStateChanged -= this.DoWhenStackStateChanged;
			_userActionsBinder.RemoveMouseListener(MouseButtonTypes.Left, ActionTypes.Down, DoWhenMouseDown);
			_userActionsBinder.RemoveMouseListener(MouseButtonTypes.Left, ActionTypes.Up, DoWhenMouseUp);
			_userActionsBinder.RemoveMouseListener(MouseButtonTypes.Left, ActionTypes.Hold, DoWhenMouseMove);
			_userActionsBinder.RemoveMouseListener(MouseButtonTypes.Left, ActionTypes.Over, DoWhenMouseOver);
			_userActionsBinder.RemoveMouseListener(MouseButtonTypes.Right, ActionTypes.Down, CancelAllActions);
		}
	}
}
