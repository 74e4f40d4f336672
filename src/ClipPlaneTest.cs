/*
 * Copies the attached Camera's near and far clip plane distances into the public fields each
 * frame, so they mirror its current values.
 */
using UnityEngine;

public class ClipPlaneTest : MonoBehaviour
{
    private Camera _camera;

    public float NearClipPlane;

    public float FarClipPlane;

    private void Awake()
    {
        _camera = GetComponent<Camera>();
    }

    private void Update()
    {
        NearClipPlane = _camera.nearClipPlane;
        FarClipPlane = _camera.farClipPlane;
    }
}
