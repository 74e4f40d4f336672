/*
 * Decides whether a UI control may make a sound and, on pointer down, plays a click through the
 * AudioStorage singleton. The control type picks which sibling component's interactable flag gates
 * the sound. Awake caches those components, so they must sit on the same GameObject before it
 * runs.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Engine
{
    public class ButtonSounds : MonoBehaviour, IPointerDownHandler, IEventSystemHandler, IPointerEnterHandler
    {
        public enum ButtonTypes
        {
            Small,
            Big,
            Toggle,
            Slider,
            ToggleGroup
        }

        public ButtonTypes ButtonType;
        public bool DontPlayAnySounds;

        private Button _button;
        private Toggle _toggle;
        private Slider _slider;

        public void Awake()
        {
            _button = GetComponent<Button>();
            _toggle = GetComponent<Toggle>();
            _slider = GetComponent<Slider>();
        }

        /// <summary>
        /// A missing component of the chosen kind counts as playable, so a Slider-type entry on an
        /// object without a Slider still sounds. ToggleGroup shares the Toggle check.
        /// </summary>
        private bool CanPlayInternal()
        {
            switch (ButtonType)
            {
                case ButtonTypes.Small:
                case ButtonTypes.Big:
                    return _button == null || _button.interactable;
                case ButtonTypes.Slider:
                    return _slider == null || _slider.interactable;
                case ButtonTypes.Toggle:
                case ButtonTypes.ToggleGroup:
                    return _toggle == null || _toggle.interactable;
                default:
                    return true;
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (DontPlayAnySounds)
            {
                return;
            }

            if (!CanPlayInternal())
            {
                return;
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (DontPlayAnySounds)
            {
                return;
            }

            if (!CanPlayInternal())
            {
                return;
            }

            // The sound name is built from the enum name, so a Big button plays
            // "buttons_Big_click".
            UnitySingleton<AudioStorage>.Instance.PlayCustomSound("buttons_" + ButtonType + "_click", true);
        }
    }
}
