using Assets.Scripts.Engine.InputHandlers;
using UnityEngine.EventSystems;

namespace Assets.Scripts.UI.Core.UiInfluence
{
    /// <summary>
    /// Blocks all user input for a while: the polled keys, mouse and wheel (InputActions) and the
    /// UI event system. EnableUI gives back what DisableUI took.
    /// </summary>
    public static class UIBlockInput
    {
        private static bool _isUIEnabled = true;
        private static EventSystem _disabledEventSystem;

        public static bool IsUIEnabled
        {
            get { return _isUIEnabled; }
        }

        public static void DisableUI()
        {
            if (!_isUIEnabled)
            {
                return;
            }

            _isUIEnabled = false;
            InputActions.InputBlocked = true;

            // A disabled event system is no longer EventSystem.current, so it is kept here to be
            // turned on again.
            _disabledEventSystem = EventSystem.current;
            if (_disabledEventSystem != null)
            {
                _disabledEventSystem.enabled = false;
            }
        }

        public static void EnableUI()
        {
            if (_isUIEnabled)
            {
                return;
            }

            _isUIEnabled = true;
            InputActions.InputBlocked = false;

            if (_disabledEventSystem != null)
            {
                _disabledEventSystem.enabled = true;
            }
            _disabledEventSystem = null;
        }
    }
}
