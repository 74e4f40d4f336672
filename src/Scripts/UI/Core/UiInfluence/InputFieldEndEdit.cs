using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Core.UiInfluence
{
    /// <summary>
    /// The end of editing an input field (focus lost or submit); the handler gets the final text.
    /// One handler per field is kept.
    /// </summary>
    public class InputFieldEndEdit : UnityEventUiInfluence<string>
    {
        private readonly InputField _inputField;

        public InputFieldEndEdit(InputField inputField) : base(inputField)
        {
            _inputField = inputField;
        }

        protected override UnityEvent<string> Event
        {
            get { return _inputField.onEndEdit; }
        }
    }
}
