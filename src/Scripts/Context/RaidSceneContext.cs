/*
 * Returns the raid scene controller's camera as a one-element array, or an empty array when no
 * RaidSceneController instance exists.
 */
using UnityEngine;
using Assets.Scripts.UI.SceneContollers.Raid;
using Assets.Scripts.Engine;

namespace Assets.Scripts.Context
{
	public class RaidSceneContext : ISceneContext
	{
		public Camera[] Cameras
		{
			get
			{
				return (!NoSingleton<RaidSceneController>.HasInstance()) ?
					new Camera[]{} :
					new Camera[]{ NoSingleton<RaidSceneController>.Instance.Camera};
			}
		}
	}
}
