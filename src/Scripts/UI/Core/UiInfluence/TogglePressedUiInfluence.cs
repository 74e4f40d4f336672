using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Core.UiInfluence
{
    /// <summary>
    /// A toggle switched on or off; the handler gets the new isOn value. One handler per toggle is
    /// kept, as for buttons.
    /// </summary>
    public class TogglePressedUiInfluence : IUiInfluence<bool>
    {
        private static readonly Dictionary<Toggle, UnityAction<bool>> RegisteredActions = new Dictionary<Toggle, UnityAction<bool>>();

        private readonly Toggle _toggle;

        public TogglePressedUiInfluence(Toggle toggle)
        {
            _toggle = toggle;
        }

        public void Register(Action<bool> action)
        {
            if (_toggle == null)
            {
                return;
            }

            Unregister();
            UnityAction<bool> listener = value => action(value);
            _toggle.onValueChanged.AddListener(listener);
            RegisteredActions[_toggle] = listener;
        }

        public void Unregister()
        {
            foreach (var toggle in RegisteredActions.Keys.Where(t => t == null).ToList())
            {
                RegisteredActions.Remove(toggle);
            }

            if (_toggle == null)
            {
                return;
            }

            UnityAction<bool> listener;
            if (RegisteredActions.TryGetValue(_toggle, out listener))
            {
                _toggle.onValueChanged.RemoveListener(listener);
                RegisteredActions.Remove(_toggle);
            }
        }
    }
}
