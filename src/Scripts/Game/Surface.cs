/*
 * Plays the surface effect named by name at a given position, reusing empty containers under
 * Effects. A container counts as free once it has no children; if none is free, a new one is
 * created and kept. The effect is placed under that container, 30 units lower on z than Effects.
 */
using System.Collections.Generic;
using Assets.A_A_Test_place.Script;
using Assets.Scripts.Engine;
using UnityEngine;

namespace Assets.Scripts.Game
{
	public class Surface : NoSingleton<Surface>
	{
		public string name;

		public GameUnitEffects Effects;

		List<GameObject> _activeEffectsList = new List<GameObject>();

		public void SurfaceEffectActivate(Vector3 inputPosition)
		{
			// An empty name returns before any container is picked or created.
			if (string.IsNullOrEmpty(name))
			{
				return;
			}

			GameObject container = null;

			foreach (var go in _activeEffectsList)
			{
				if (go.transform.childCount == 0)
				{
					container = go;
					break;
				}
			}

			if (container == null)
			{
				container = new GameObject();
				_activeEffectsList.Add(container);
			}

			container.transform.parent = Effects.transform;
			container.transform.position = Vector3.zero;

			// When no effect comes back, the container stays empty and is picked again on the next
			// call.
			EffectSkeleton effect = Effects.ActivatePermanentUnitEffect(name, null, 0);
			if (effect == null)
			{
				return;
			}

			effect.transform.parent = container.transform;

			Vector3 position = new Vector3(inputPosition.x, inputPosition.y, Effects.transform.position.z - 30);
			effect.gameObject.transform.position = position;
		}

        void Start()
		{
			
		}

		void Update()
		{
			
		}
	}
}
