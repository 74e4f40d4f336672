using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Core.UiInfluence
{
    /// <summary>
    /// A real change of an input field's text: value-changed events that carry the text already
    /// passed on are dropped. One handler per field is kept.
    /// </summary>
    public class TextChangedUiInfluence : IUiInfluence<string>
    {
        private static readonly Dictionary<InputField, UnityAction<string>> RegisteredActions = new Dictionary<InputField, UnityAction<string>>();

        private readonly InputField _inputField;

        public TextChangedUiInfluence(InputField inputField)
        {
            _inputField = inputField;
        }

        public void Register(Action<string> action)
        {
            if (_inputField == null)
            {
                return;
            }

            Unregister();
            var lastText = _inputField.text;
            UnityAction<string> listener = value =>
            {
                if (value == lastText)
                {
                    return;
                }

                lastText = value;
                action(value);
            };
            _inputField.onValueChanged.AddListener(listener);
            RegisteredActions[_inputField] = listener;
        }

        public void Unregister()
        {
            foreach (var field in RegisteredActions.Keys.Where(f => f == null).ToList())
            {
                RegisteredActions.Remove(field);
            }

            if (_inputField == null)
            {
                return;
            }

            UnityAction<string> listener;
            if (RegisteredActions.TryGetValue(_inputField, out listener))
            {
                _inputField.onValueChanged.RemoveListener(listener);
                RegisteredActions.Remove(_inputField);
            }
        }
    }
}
