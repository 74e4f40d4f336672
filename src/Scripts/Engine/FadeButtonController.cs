/*
 * Each frame, moves this object to the position of the tk2d camera that renders its layer, one
 * unit further along z. Without such a camera, the object stays where it is.
 */
using Assets.Plugins;
using Assets.Scripts.Common;
using UnityEngine;

namespace Assets.Scripts.Engine
{
    public class FadeButtonController : MonoBehaviour
    {
        private void Update()
        {
            if (tk2dCamera.CameraForLayer(gameObject.layer) != null)
            {
                transform.position = tk2dCamera.CameraForLayer(gameObject.layer).transform.position + new Vector3(0, 0, 1);
            }
        }

        private void RemovePopups()
        {
        }
    }
}
