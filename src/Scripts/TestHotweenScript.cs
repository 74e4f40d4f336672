/*
 * Starts a two-second HOTween tween of this transform's localPosition toward (100, 100) at start.
 */
using Assets.Scripts.Engine;
using Holoville.HOTween;
using UnityEngine;

namespace Assets.Scripts
{
	public class TestHotweenScript : MonoBehaviour
	{
		private void Start()
		{
			HOTween.To(transform, 2f, "localPosition", new Vector2(100, 100), true);
		}
	}
}
