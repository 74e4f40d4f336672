using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Core.UiInfluence
{
    /// <summary>
    /// Every change of an input field's text; the handler gets the new text. One handler per field
    /// is kept.
    /// </summary>
    public class InputFieldValueChanged : UnityEventUiInfluence<string>
    {
        private readonly InputField _inputField;

        public InputFieldValueChanged(InputField inputField) : base(inputField)
        {
            _inputField = inputField;
        }

        protected override UnityEvent<string> Event
        {
            get { return _inputField.onValueChanged; }
        }
    }
}
