/*
 * Reports whether a mouse button went down this frame, unless Capture has suppressed clicks.
 * Capture sets both flags. The first Update afterwards clears only the skip flag and the second
 * clears the suppression, so AnyClicks stays false until that second Update.
 */
using UnityEngine;

namespace Assets.Scripts.Engine
{
    public class CapturingInputManager : UnitySingleton<CapturingInputManager>
    {
        bool _anyClicks;
        bool _skipOne;
        public bool AnyClicks
        {
            get
            {
                if (_anyClicks)
                {
                    return false;
                }

                // Buttons 0, 1 and 2 are Unity's left, right and middle mouse buttons.
                if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2))
                {
                    return true;
                }
                return false;
            }
        }

        public void Capture()
        {
            _skipOne = true;
            _anyClicks = true;
        }


        public void Update()
        {
            if (_skipOne)
            {
                _skipOne = false;
                return;
            }

            if (_anyClicks)
            {
                _anyClicks = false;
            }
        }

    }
}
