/*
 * Restarts the current EventSystem by deactivating and reactivating its GameObject, which runs its
 * OnDisable and OnEnable. Nothing happens when there is no current EventSystem.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Engine
{
    public static class EventSystemFix
    {
        public static void ResetEventSystem()
        {
            var eventSystem = EventSystem.current;
            if (eventSystem != null && eventSystem.gameObject != null)
            {
                eventSystem.gameObject.SetActive(false);
                eventSystem.gameObject.SetActive(true);
            }
        }
    }
}
