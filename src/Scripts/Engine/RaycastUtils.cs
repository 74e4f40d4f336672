/*
 * Returns the UI objects under a screen position by raycasting through the current EventSystem,
 * and caches the result per frame. A second call in the same frame returns the cached list, even
 * for a different position.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UniLinq;

namespace Assets.Scripts.Engine
{
    public static class RaycastUtils
    {
        private static int _lastFrame = -1;
        private static List<GameObject> _lastList = new List<GameObject>();

        public static IEnumerable<GameObject> GetRaycastedCanvasObjects(Vector2 mousePos)
        {
            // This is an iterator, so the frame check runs when enumeration starts, not when the
            // method is called.
            if (_lastFrame == Time.frameCount)
            {
                foreach (var go in _lastList)
                {
                    yield return go;
                }
                yield break;
            }

            _lastFrame = Time.frameCount;

            var pointer = new PointerEventData(EventSystem.current)
            {
                position = mousePos
            };

            var raycastResults = new List<RaycastResult>();
            EventSystem.current.RaycastAll(pointer, raycastResults);
            // The list is replaced, not cleared, so a caller still enumerating the previous list
            // is unaffected.
            _lastList = raycastResults.ConvertAll(e => e.gameObject);
            foreach (var go in _lastList)
            {
                yield return go;
            }
        }
    }
}
