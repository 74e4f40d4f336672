using System.Collections.Generic;
using Assets.A_A_Test_place.Script;
using Assets.Scripts.Engine;
using Assets.Scripts.Log;
using UnityEngine;

namespace Assets.Scripts.Effects
{
	/// <summary>
	/// Creates effects by name from their prefabs under Resources/Effects (the opponent's variant
	/// under Effects/Enemy when there is one). A new effect is created as a child of this object,
	/// so callers move the container to where the effect should appear first.
	/// </summary>
	public class EffectContainer : UnitySingleton<EffectContainer>
	{
		public const string EFFECTS_PATH = "Effects/";
		public const string ENEMY_EFFECTS_PATH = "Effects/Enemy/";

		private readonly Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();

		public bool Contains(string name, bool isEnemy)
		{
			return FindPrefab(name, isEnemy) != null;
		}

		public EffectSkeleton GetEffect(string name, bool isEnemy = false, EffectSkeletonInfo info = null)
		{
			var prefab = FindPrefab(name, isEnemy);
			if (prefab == null)
			{
				ScLogger.W("Effect not found: " + name, ScLogger.ModuleType.Effects);
				return null;
			}

			var effectObject = (GameObject)Instantiate(prefab);
			effectObject.name = prefab.name;
			effectObject.transform.SetParent(transform, false);

			var effectSkeleton = effectObject.GetComponent<EffectSkeleton>();
			if (effectSkeleton == null)
			{
				effectSkeleton = effectObject.AddComponent<EffectSkeleton>();
			}
			effectSkeleton.Init(info);
			return effectSkeleton;
		}

		private GameObject FindPrefab(string name, bool isEnemy)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}

			var key = (isEnemy ? ENEMY_EFFECTS_PATH : EFFECTS_PATH) + name.ToLower();
			GameObject prefab;
			if (_prefabs.TryGetValue(key, out prefab))
			{
				return prefab;
			}

			prefab = isEnemy ? Resources.Load<GameObject>(ENEMY_EFFECTS_PATH + name) : null;
			if (prefab == null)
			{
				prefab = Resources.Load<GameObject>(EFFECTS_PATH + name);
			}
			_prefabs[key] = prefab;
			return prefab;
		}
	}
}
