/*
 * A toggle that both writes and mirrors a shared faction filter string. When it is switched on it
 * stores its faction in the filter, and on every filter change it sets its own isOn by a
 * case-insensitive match. So when several buttons share one container, only the matching button
 * stays on. A Toggle group is rejected in Init, and Interactable changes raise an event only when
 * the value really changes.
 */
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Core.UiInfluence;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.SceneContollers.DeckBuilder
{
    public class FactionFilterButton : MonoBehaviour
    {
        [SerializeField]
        private string _factionFilterValue;
        public string FactionFilterValue { get { return _factionFilterValue; } }

        private Toggle _toggle;

        private ISingleElementContainer<string> _filter;

        public bool Interactable
        {
            get
            {
                return this._toggle.interactable;
            }

            set
            {
                var stateChanged = this._toggle.interactable != value;
                this._toggle.interactable = value;
                if (stateChanged)
                {
                    this.OnInteractableStateChanged();
                }
            }    
        }

        public event Action InteractableStateChanged;

        public void SetActive()
        {
            this._filter.Value = this._factionFilterValue;
        }

        private void OnFilterChanged()
        {
            // Case-insensitive, so the lowercased value written by ApplyFilter still matches a
            // mixed-case setting.
            var isOn = string.Compare(_filter.Value, FactionFilterValue, StringComparison.OrdinalIgnoreCase) == 0;
            _toggle.isOn = isOn;
        }

        public void Init(UserActionsBinder userActionBinder, ISingleElementContainer<string> filter)
        {
            _toggle = GetComponent<Toggle>();

            // Exclusive selection comes from the shared filter, so a toggle group is refused with
            // an exception.
            if (_toggle.group != null)
                throw new UnityEngine.UnityException("Please remove toggle group component");

            _filter = filter;
            _filter.Changed += OnFilterChanged;

            userActionBinder.OverrideUiInfluenceListener(new TogglePressedUiInfluence(this._toggle), ApplyFilter);

            var checker = GetComponent<Assets.Scripts.Game.FactionNewCardChecker>();
            if (checker != null)
            {
                checker.Init(FactionFilterValue);
            }
        }

        private void OnDestroy()
        {
            _filter.Changed -= OnFilterChanged;
        }

        /// <summary>
        /// Switching off writes nothing but re-syncs from the filter, so unchecking the active
        /// faction turns it straight back on; e.g. filter "red", unchecking red sets isOn true
        /// again.
        /// </summary>
        private void ApplyFilter(bool _)
        {
            if (_)
            {
                _filter.Value = FactionFilterValue.ToLower();
            }
            OnFilterChanged();
        }



        protected virtual void OnInteractableStateChanged()
        {
            Action handler = InteractableStateChanged;
            if (handler != null)
                handler();
        }

    }
}
