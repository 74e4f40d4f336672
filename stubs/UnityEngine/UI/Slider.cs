// Stand-in for Unity's UnityEngine.UI.Slider and Scrollbar: a value kept in range that raises onValueChanged on change.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float _value;
        private float _minValue;
        private float _maxValue = 1f;
        private bool _wholeNumbers;
        private SliderEvent _onValueChanged = new SliderEvent();

        protected Slider()
        {
        }

        public SliderEvent onValueChanged
        {
            get { return _onValueChanged; }
            set { _onValueChanged = value; }
        }

        public float minValue
        {
            get { return _minValue; }
            set
            {
                _minValue = value;
                Set(_value, true);
            }
        }

        public float maxValue
        {
            get { return _maxValue; }
            set
            {
                _maxValue = value;
                Set(_value, true);
            }
        }

        public bool wholeNumbers
        {
            get { return _wholeNumbers; }
            set
            {
                _wholeNumbers = value;
                Set(_value, true);
            }
        }

        /// <summary>Clamped to minValue..maxValue (and rounded when wholeNumbers).</summary>
        public virtual float value
        {
            get { return _wholeNumbers ? Mathf.Round(_value) : _value; }
            set { Set(value, true); }
        }

        public float normalizedValue
        {
            get { return Mathf.Approximately(_minValue, _maxValue) ? 0f : Mathf.InverseLerp(_minValue, _maxValue, value); }
            set { this.value = Mathf.Lerp(_minValue, _maxValue, value); }
        }

        private void Set(float input, bool sendCallback)
        {
            float next = Mathf.Clamp(input, Mathf.Min(_minValue, _maxValue), Mathf.Max(_minValue, _maxValue));
            if (_wholeNumbers)
            {
                next = Mathf.Round(next);
            }
            if (_value == next)
            {
                return;
            }
            _value = next;
            if (sendCallback)
            {
                _onValueChanged.Invoke(next);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        [Serializable]
        public class ScrollEvent : UnityEvent<float>
        {
        }

        private float _value;
        private float _size = 0.2f;
        private ScrollEvent _onValueChanged = new ScrollEvent();

        protected Scrollbar()
        {
        }

        public ScrollEvent onValueChanged
        {
            get { return _onValueChanged; }
            set { _onValueChanged = value; }
        }

        /// <summary>Clamped to 0..1 (and to the steps when numberOfSteps is above 1).</summary>
        public float value
        {
            get { return _value; }
            set
            {
                float next = Mathf.Clamp01(value);
                if (numberOfSteps > 1)
                {
                    // Unity keeps the unstepped value and steps it when read, so a later change to
                    // numberOfSteps still applies; this stub stores the stepped value.
                    next = Mathf.Round(next * (numberOfSteps - 1)) / (numberOfSteps - 1);
                }
                if (_value == next)
                {
                    return;
                }
                _value = next;
                _onValueChanged.Invoke(next);
            }
        }

        public float size
        {
            get { return _size; }
            set { _size = Mathf.Clamp01(value); }
        }

        public int numberOfSteps { get; set; }
    }
}
