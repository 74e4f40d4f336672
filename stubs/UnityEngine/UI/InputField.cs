// Stand-in for Unity's UnityEngine.UI.InputField: the text, its change and end-edit events, focus and typed characters.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

// Typed characters (see UiInput.Type) pass through the content type, onValidateInput and the character limit.
namespace UnityEngine.UI
{
    public class InputField : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public enum ContentType
        {
            Standard = 0,
            Autocorrected = 1,
            IntegerNumber = 2,
            DecimalNumber = 3,
            Alphanumeric = 4,
            Name = 5,
            EmailAddress = 6,
            Password = 7,
            Pin = 8,
            Custom = 9
        }

        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        private string _text = "";
        private bool _focused;
        private OnChangeEvent _onValueChanged = new OnChangeEvent();
        private SubmitEvent _onEndEdit = new SubmitEvent();

        protected InputField()
        {
        }

        /// <summary>Setting the text cuts it to the character limit and raises onValueChanged when it changes.</summary>
        public string text
        {
            get { return _text; }
            set
            {
                string next = value ?? "";
                // Unity also drops characters that the content type or onValidateInput rejects
                // when text is assigned; this stub only cuts the text to the limit.
                if (characterLimit > 0 && next.Length > characterLimit)
                {
                    next = next.Substring(0, characterLimit);
                }
                if (next == _text)
                {
                    return;
                }
                _text = next;
                _onValueChanged.Invoke(_text);
            }
        }

        public int characterLimit { get; set; }

        public ContentType contentType { get; set; }

        public bool readOnly { get; set; }

        public OnValidateInput onValidateInput { get; set; }

        public OnChangeEvent onValueChanged
        {
            get { return _onValueChanged; }
            set { _onValueChanged = value; }
        }

        [Obsolete("onValueChange has been renamed to onValueChanged")]
        public OnChangeEvent onValueChange
        {
            get { return onValueChanged; }
            set { onValueChanged = value; }
        }

        public SubmitEvent onEndEdit
        {
            get { return _onEndEdit; }
            set { _onEndEdit = value; }
        }

        public bool isFocused
        {
            get { return _focused; }
        }

        public void ActivateInputField()
        {
            if (IsActive() && IsInteractable())
            {
                // Unity also refuses to focus without a text component that has a font, and
                // focuses only on its next update; this stub needs neither and focuses at once.
                _focused = true;
            }
        }

        /// <summary>Ends editing: the field loses focus and onEndEdit gets the text.</summary>
        public void DeactivateInputField()
        {
            if (!_focused)
            {
                return;
            }
            _focused = false;
            _onEndEdit.Invoke(_text);
        }

        /// <summary>Takes one typed character, as the keyboard would: it goes at the end, or replaces the whole text when
        /// replace is set (a newly focused field has all its text selected). Returns whether the character was taken.</summary>
        internal bool Append(char input, bool replace)
        {
            if (!_focused || readOnly)
            {
                return false;
            }
            string before = replace ? "" : _text;
            if (characterLimit > 0 && before.Length >= characterLimit)
            {
                return false;
            }
            char c = ValidateForContentType(before, input);
            if (c != '\0' && onValidateInput != null)
            {
                c = onValidateInput(before, before.Length, c);
            }
            if (c == '\0')
            {
                return false;
            }
            text = before + c;
            return true;
        }

        private char ValidateForContentType(string before, char c)
        {
            switch (contentType)
            {
                case ContentType.IntegerNumber:
                    return char.IsDigit(c) || (c == '-' && before.Length == 0) ? c : '\0';
                case ContentType.DecimalNumber:
                    return char.IsDigit(c) || (c == '-' && before.Length == 0) || (c == '.' && before.IndexOf('.') < 0) ? c : '\0';
                case ContentType.Alphanumeric:
                    return char.IsLetterOrDigit(c) && c < 128 ? c : '\0';
                case ContentType.Pin:
                    return char.IsDigit(c) ? c : '\0';
                // Name and EmailAddress fields take any character here, while Unity filters those
                // content types as well.
                default:
                    return c;
            }
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                ActivateInputField();
            }
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (IsActive() && IsInteractable() && !_focused)
            {
                ActivateInputField();
            }
        }

        protected override void OnDisable()
        {
            // Unity calls DeactivateInputField on disable, so onEndEdit fires; this stub drops
            // focus without raising it.
            _focused = false;
            base.OnDisable();
        }
    }
}
