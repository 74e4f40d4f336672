/*
 * A toggle that stands for one value of a shared CardModuleFilter, cards or modules depending on
 * IsCard. It writes the filter when pressed and re-syncs its on state whenever the filter changes.
 * Init must run before use.
 */
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Core.UiInfluence;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.SceneContollers.DeckBuilder {
	public class CardModuleFilterButton : MonoBehaviour {
		[SerializeField] private bool _isCancellable;
		public bool IsCard = false;
		private CardModuleFilter _filter;
		private Toggle _toggle;

		private void OnFilterChanged() {
			// On exactly when the filter equals this button's own type; CardsAndModules turns off
			// both kinds.
			_toggle.isOn = IsCard ? _filter.Value == CardModuleFilterType.Cards : _filter.Value == CardModuleFilterType.Modules;
		}

		public void Init( UserActionsBinder userActionBinder, CardModuleFilter filter ) {
			_toggle = GetComponent<Toggle>();
			_filter = filter;
			_filter.Changed += OnFilterChanged;
			userActionBinder.OverrideUiInfluenceListener( new TogglePressedUiInfluence( _toggle ), ApplyFilter );
		}

		/// <summary>
		/// Unsubscribing assumes Init already set _filter.
		/// </summary>
		private void OnDestroy() {
			_filter.Changed -= OnFilterChanged;
		}

		/// <summary>
		/// Turning off a non-cancellable toggle leaves the filter unchanged, so the OnFilterChanged
		/// call below switches the toggle straight back on.
		/// </summary>
		private void ApplyFilter( bool newVal ) {
			if ( newVal ) {
				_filter.Value = IsCard ? CardModuleFilterType.Cards : CardModuleFilterType.Modules;
			}

			if ( _isCancellable && !newVal ) {
				_filter.Value = CardModuleFilterType.CardsAndModules;
			}

			OnFilterChanged();
		}
	}
}
