using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace Assets.Scripts.UI.Core.UiInfluence
{
    // Assets.Scripts.UI.Core.Button is a namespace, which would hide the control type here.
    using Button = UnityEngine.UI.Button;

    /// <summary>
    /// A button click. The listener added through this class is remembered per button, so a new
    /// registration for the same button replaces the old one and leaves other listeners alone.
    /// </summary>
    public class ButtonPressedUiInfluence : IUiInfluence
    {
        private static readonly Dictionary<Button, UnityAction> RegisteredActions = new Dictionary<Button, UnityAction>();

        private readonly Button _button;

        public ButtonPressedUiInfluence(Button button)
        {
            _button = button;
        }

        public void Register(Action action)
        {
            if (_button == null)
            {
                return;
            }

            Unregister();
            UnityAction listener = () => action();
            _button.onClick.AddListener(listener);
            RegisteredActions[_button] = listener;
        }

        public void Unregister()
        {
            ForgetDestroyedButtons();
            if (_button == null)
            {
                return;
            }

            UnityAction listener;
            if (RegisteredActions.TryGetValue(_button, out listener))
            {
                _button.onClick.RemoveListener(listener);
                RegisteredActions.Remove(_button);
            }
        }

        private static void ForgetDestroyedButtons()
        {
            foreach (var button in RegisteredActions.Keys.Where(b => b == null).ToList())
            {
                RegisteredActions.Remove(button);
            }
        }
    }
}
