/*
 * Calls ResetEventSystem on the engine's event-system helper each time this component or its
 * object is disabled.
 */
using Assets.Scripts.Engine;
using UnityEngine;

namespace Assets.Scripts.Game.Tutorial
{
    public class TutorialDisablingFix : MonoBehaviour
    {
        void OnDisable()
        {
            EventSystemFix.ResetEventSystem();
        }
    }
}
