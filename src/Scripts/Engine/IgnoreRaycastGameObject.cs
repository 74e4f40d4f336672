/*
 * Rejects every raycast location, so the UI element never catches pointer hits.
 */
using UnityEngine;

namespace Assets.Scripts.Engine
{
    public class IgnoreRaycastGameObject : MonoBehaviour, ICanvasRaycastFilter
    {
        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            return false;
        }
    }
}
