using System;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Core.UiInfluence
{
    /// <summary>
    /// A real change of an input field's text: value-changed events that carry the text already
    /// passed on are dropped. One handler per field is kept.
    /// </summary>
    public class TextChangedUiInfluence : UnityEventUiInfluence<string>
    {
        private readonly InputField _inputField;

        public TextChangedUiInfluence(InputField inputField) : base(inputField)
        {
            _inputField = inputField;
        }

        protected override UnityEvent<string> Event
        {
            get { return _inputField.onValueChanged; }
        }

        protected override UnityAction<string> Listener(Action<string> action)
        {
            var lastText = _inputField.text;
            return value =>
            {
                if (value == lastText)
                {
                    return;
                }

                lastText = value;
                action(value);
            };
        }
    }
}
