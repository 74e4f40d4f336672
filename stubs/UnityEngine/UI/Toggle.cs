// Stand-in for Unity's UnityEngine.UI.Toggle and ToggleGroup: isOn raises onValueChanged; a group keeps one toggle on.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

// Turning a grouped toggle on turns the group's others off; a group that disallows switching off keeps its last one on.
namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool _isOn;
        private ToggleGroup _group;
        private ToggleEvent _onValueChanged = new ToggleEvent();

        protected Toggle()
        {
        }

        public ToggleEvent onValueChanged
        {
            get { return _onValueChanged; }
            set { _onValueChanged = value; }
        }

        public bool isOn
        {
            get { return _isOn; }
            set { Set(value, true); }
        }

        public ToggleGroup group
        {
            get { return _group; }
            set
            {
                if (_group != null)
                {
                    _group.UnregisterToggle(this);
                }
                _group = value;
                if (_group != null && IsActive())
                {
                    _group.RegisterToggle(this);
                    if (_isOn)
                    {
                        _group.NotifyToggleOn(this);
                    }
                }
            }
        }

        /// <summary>
        /// Unity's Toggle.Set also plays the checkmark graphic's transition on every change; this
        /// stub keeps no graphic and only stores the state and raises the event.
        /// </summary>
        internal void Set(bool value, bool sendCallback)
        {
            if (!value && _isOn && _group != null && IsActive() && !_group.allowSwitchOff && !_group.AnyOtherOn(this))
            {
                return;
            }
            if (_isOn == value)
            {
                return;
            }
            _isOn = value;
            if (value && _group != null && IsActive())
            {
                _group.NotifyToggleOn(this);
            }
            if (sendCallback)
            {
                _onValueChanged.Invoke(value);
            }
        }

        private void InternalToggle()
        {
            if (IsActive() && IsInteractable())
            {
                isOn = !isOn;
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                InternalToggle();
            }
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            InternalToggle();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (_group != null)
            {
                _group.RegisterToggle(this);
                if (_isOn)
                {
                    _group.NotifyToggleOn(this);
                }
            }
        }

        protected override void OnDisable()
        {
            if (_group != null)
            {
                _group.UnregisterToggle(this);
            }
            base.OnDisable();
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        private readonly List<Toggle> _toggles = new List<Toggle>();

        protected ToggleGroup()
        {
        }

        public bool allowSwitchOff { get; set; }

        /// <summary>The registered toggles that still belong to this group (a clone's copy of the list is filtered too).</summary>
        private List<Toggle> Members()
        {
            _toggles.RemoveAll(t => t == null || t.group != this);
            return new List<Toggle>(_toggles);
        }

        public void RegisterToggle(Toggle toggle)
        {
            if (!_toggles.Contains(toggle))
            {
                _toggles.Add(toggle);
            }
        }

        public void UnregisterToggle(Toggle toggle)
        {
            _toggles.Remove(toggle);
        }

        /// <summary>Turns every other toggle of the group off.</summary>
        public void NotifyToggleOn(Toggle toggle)
        {
            // Unity's ToggleGroup.NotifyToggleOn first checks that the toggle is registered in the
            // group and throws an ArgumentException when it is not; this stub skips that check and
            // simply turns the others off.
            foreach (Toggle other in Members())
            {
                if (other != toggle && other.isOn)
                {
                    other.Set(false, true);
                }
            }
        }

        internal bool AnyOtherOn(Toggle toggle)
        {
            foreach (Toggle other in Members())
            {
                if (other != toggle && other.isOn)
                {
                    return true;
                }
            }
            return false;
        }

        public bool AnyTogglesOn()
        {
            return AnyOtherOn(null);
        }

        public IEnumerable<Toggle> ActiveToggles()
        {
            return Members().FindAll(t => t.isOn);
        }

    }
}
