/*
 * Passes a callback from the caller to the state-modification controller, which runs it once all
 * reward animations have finished.
 */
using System;
using Assets.Scripts.Game.UserStateModification;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Popups
{
	public class StartPackBoughtPopup: MonoBehaviour
	{
		[SerializeField]
		private UserStateModificationPopupController _stateModifications;

		public void Init(Action onAllRewardsClosed)
		{
			// Plain assignment replaces any callback set earlier instead of adding to it.
			_stateModifications.OnAllAnimationsFinished = onAllRewardsClosed;
		}
	}
}
