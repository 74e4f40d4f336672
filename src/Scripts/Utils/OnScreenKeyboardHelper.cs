/*
 * Reports whether the on-screen keyboard is supported, visible and covering a non-zero area, and
 * exposes that area.
 */
using UnityEngine;

namespace Assets.Scripts.Utils
{
    public static class OnScreenKeyboardHelper
    {
        public static bool IsKeyboardOnScene()
        {
            return TouchScreenKeyboard.isSupported
                && TouchScreenKeyboard.visible
                && TouchScreenKeyboard.area.size.x * TouchScreenKeyboard.area.size.y > 0;
        }

        public static Rect Area
        {
            get { return TouchScreenKeyboard.area; }
        }
    }
}
