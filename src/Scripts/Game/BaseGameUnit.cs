using System.Collections.Generic;
using Assets.Scripts.Engine;
using UnityEngine;

namespace Assets.Scripts.Game
{
	/// <summary>
	/// Common base of every object on the game board that the input manager can pick, drag and
	/// activate: hand cards, units, commanders, weapons and modules.
	/// </summary>
	public class BaseGameUnit : MonoBehaviour
	{
		public enum PositionState
		{
			Free,
			ReadyToAttack,
			Busy
		}

		public GameUnitEffects Effects;

		public GameObject NearestParent;

		private string _id;
		private int _attack;
		private int _hp;
		private PositionState _positionState = PositionState.Free;
		private readonly HashSet<object> _capturers = new HashSet<object>();

		public int PlayerIndex { get; set; }

		/// <summary>
		/// Slot on the board; -1 is a commander, -2 a module.
		/// </summary>
		public int UnitBoardIndex { get; set; }

		public bool AttackInProgress { get; set; }

		public Animator Animator { get; set; }

		public PositionState CurrentPositionState
		{
			get { return _positionState; }
		}

		public virtual string Id
		{
			get { return _id; }
			set { _id = value; }
		}

		public virtual int Attack
		{
			get { return _attack; }
			set { _attack = value; }
		}

		public virtual int Hp
		{
			get { return _hp; }
			set { _hp = value; }
		}

		public virtual GameCompositeCard RelatedCompositeCard
		{
			get { return null; }
			set { }
		}

		public virtual Vector3 RelatedPositionOnField
		{
			get { return transform.localPosition; }
		}

		/// <summary>
		/// The object that moves while this unit is dragged: the shared draggable preview for a
		/// hand card, the unit's own card otherwise. A unit with no card of its own (a module, a
		/// commander) also gets the shared preview; the drop slot read from it means nothing for them.
		/// </summary>
		public GameCompositeCard DraggableUnit
		{
			get
			{
				if (NoSingleton<GameManager>.HasInstance())
				{
					var preview = NoSingleton<GameManager>.Instance.DraggablePreview;
					if (preview != null && (RelatedCompositeCard == null || IsOpensHand() && preview.gameObject.activeSelf))
					{
						return preview.GetComponent<GameCompositeCard>();
					}
				}
				return RelatedCompositeCard;
			}
		}

		/// <summary>
		/// Ready to attack and busy lift the unit's model off the board; free puts it back.
		/// </summary>
		public void SetBusyState(PositionState state)
		{
			_positionState = state;
			var compositeCard = RelatedCompositeCard;
			if (compositeCard != null)
			{
				compositeCard.IsMinionBusy = state != PositionState.Free;
			}
		}

		public virtual bool IsUnit()
		{
			return false;
		}

		public virtual bool IsSpell()
		{
			return false;
		}

		public virtual bool IsOpensHand()
		{
			return false;
		}

		public virtual bool IsDragPossible()
		{
			return true;
		}

		public virtual bool IsNeedPreview()
		{
			return true;
		}

		public virtual bool IsAutoUnselectNeeded()
		{
			return true;
		}

		public bool IsUnselectAfterShowingPreviewNeeded()
		{
			return !IsOpensHand();
		}

		/// <summary>
		/// Only active objects take part in input; a hidden card under the pointer is ignored.
		/// </summary>
		public bool IsActive()
		{
			return enabled && gameObject.activeInHierarchy;
		}

		public virtual string GetDescription()
		{
			return string.Empty;
		}

		public virtual bool ContainsEffect(string tag)
		{
			return false;
		}

		public virtual bool TrySelect()
		{
			return false;
		}

		public virtual void DoWhenDragStarted()
		{
		}

		public virtual void DoWhenDragInProgress(Vector2 mousePosition, bool onTheField)
		{
		}

		public virtual void CaptureInternal()
		{
		}

		public virtual void ReleaseInternal()
		{
		}

		/// <summary>
		/// The input manager and a card's preview can each hold the unit; it is captured while
		/// anyone holds it and released when the last one lets go.
		/// </summary>
		public void DoWhenCaptured(object capturer)
		{
			_capturers.Add(capturer);
			if (_capturers.Count == 1)
			{
				CaptureInternal();
			}
		}

		public void DoWhenReleased(object capturer)
		{
			if (_capturers.Remove(capturer) && _capturers.Count == 0)
			{
				ReleaseInternal();
			}
		}

		/// <summary>
		/// Drops the selection made on the game manager when this unit stops being the input's
		/// selected unit, unless a target still has to be picked.
		/// </summary>
		public void DoWhenUnselected()
		{
			if (!NoSingleton<GameManager>.HasInstance())
			{
				return;
			}
			if (IsAutoUnselectNeeded())
			{
				NoSingleton<GameManager>.Instance.ReleaseSelectedCard();
			}
		}

		/// <summary>
		/// Runs the unit's own activation; Succeed and Done are the same result. While a target is
		/// picked for the selected card, one in its list plays the card at it (a unit deployed for it
		/// keeps its slot until the server answers), and any other is refused while the pick goes on.
		/// </summary>
		public GameUnitOperationResult TryActivate(bool onTheField, int positionOnField, BaseGameUnit target, ref BaseGameUnit nextGameUnit)
		{
			var gameManager = NoSingleton<GameManager>.Instance;
			if (gameManager.BattlecryTargetList != null && gameManager.SelectedCard != null)
			{
				if (target == null || !gameManager.BattlecryTargetList.Contains(target.Id))
				{
					return GameUnitOperationResult.MoreOperationsNeeded;
				}
				var card = gameManager.SelectedCard.Card.Card;
				var minion = gameManager.SelectedUnit as GameUnit;
				if (minion != null)
				{
					minion.WaitingForServerResponse = true;
					positionOnField = minion.UnitBoardIndex;
				}
				if (card.ParentId != null)
				{
					gameManager.ConnectionHandler.PutCard(card.ParentId, positionOnField, card.ParentIndex, target.Id, card.Id);
				}
				else
				{
					gameManager.ConnectionHandler.PutCard(card.Id, positionOnField, target.Id);
				}
				gameManager.ReleaseSelectedCard();
				return GameUnitOperationResult.Done;
			}
			return TryActivateInternal(onTheField, positionOnField, target, ref nextGameUnit);
		}

		protected virtual GameUnitOperationResult TryActivateInternal(bool onTheField, int positionOnField, BaseGameUnit target, ref BaseGameUnit nextGameUnit)
		{
			return GameUnitOperationResult.Failed;
		}
	}
}
