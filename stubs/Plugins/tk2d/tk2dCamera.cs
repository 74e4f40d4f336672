// Stand-in for the 2D Toolkit plug-in (tk2dCamera): the camera component of 2D Toolkit scenes, found by the layer it draws.
using UnityEngine;

/// <summary>A 2D Toolkit camera; it lives on an object with a Camera.</summary>
[RequireComponent(typeof(Camera))]
public class tk2dCamera : MonoBehaviour
{
    /// <summary>The first active tk2dCamera whose Camera draws the given layer, or null.</summary>
    public static tk2dCamera CameraForLayer(int layer)
    {
        int mask = 1 << layer;
        foreach (tk2dCamera candidate in Object.FindObjectsOfType<tk2dCamera>())
        {
            Camera camera = candidate.GetComponent<Camera>();
            if (camera != null && (camera.cullingMask & mask) != 0)
            {
                return candidate;
            }
        }
        return null;
    }
}
