/*
 * Hides the object's MeshRenderer on Start and shows it once accumulated frame time exceeds Timer
 * seconds, which defaults to 1. Without a MeshRenderer it does nothing.
 */
using UnityEngine;

namespace Assets.Scripts.Game.Effects
{
	public class MeshRendererDelayActivate : MonoBehaviour 
	{
		private MeshRenderer _renderer;
		private float _timer;
		private bool finished;

		public float Timer = 1;

		private void Start () 
		{
			_renderer = GetComponent<MeshRenderer>();
			if (_renderer != null)
			{
				_renderer.enabled = false;
				_timer = 0;
				finished = false;
			}
		}

		void OnEnable()
		{
		}
		
		private void Update()
		{
			if (_renderer != null && !finished)
			{
				_timer += Time.deltaTime;
				// The comparison is strict, so with Timer 1 the renderer appears on the first
				// frame past one second; finished then stops further checks.
				if (_timer > Timer)
				{
					_renderer.enabled = true;
					finished = true;
				}
			}

		}
	}
}
