using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Core.UiInfluence
{
    /// <summary>
    /// A toggle switched on or off; the handler gets the new isOn value. One handler per toggle is
    /// kept, as for buttons.
    /// </summary>
    public class TogglePressedUiInfluence : UnityEventUiInfluence<bool>
    {
        private readonly Toggle _toggle;

        public TogglePressedUiInfluence(Toggle toggle) : base(toggle)
        {
            _toggle = toggle;
        }

        protected override UnityEvent<bool> Event
        {
            get { return _toggle.onValueChanged; }
        }
    }
}
