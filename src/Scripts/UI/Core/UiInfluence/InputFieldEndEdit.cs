using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Core.UiInfluence
{
    /// <summary>
    /// The end of editing an input field (focus lost or submit); the handler gets the final text.
    /// One handler per field is kept.
    /// </summary>
    public class InputFieldEndEdit : IUiInfluence<string>
    {
        private static readonly Dictionary<InputField, UnityAction<string>> RegisteredActions = new Dictionary<InputField, UnityAction<string>>();

        private readonly InputField _inputField;

        public InputFieldEndEdit(InputField inputField)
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
            UnityAction<string> listener = value => action(value);
            _inputField.onEndEdit.AddListener(listener);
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
                _inputField.onEndEdit.RemoveListener(listener);
                RegisteredActions.Remove(_inputField);
            }
        }
    }
}
