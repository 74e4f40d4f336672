/*
 * Returns the Camera behind the tk2d camera for layer 0, or an empty array if there is none.
 */
using UnityEngine;

namespace Assets.Scripts.Context
{
	public class DefaultSceneContex : ISceneContext
	{
		public Camera[] Cameras
		{
			get
			{
				var camera = tk2dCamera.CameraForLayer(0);
				return (camera != null) ? new Camera[] { camera.GetComponent<Camera>() } : new Camera[]{ };
			}
		}
	}
}
