/*
 * Keeps a per-unit table of effect skeleton objects, keyed by lowercase name with an active flag
 * per name, and switches them on or off in one pass. A caller such as GameUnit runs ClearEffects
 * to reset every flag, ActivateUnitEffect for each effect it wants, then CommitEffects to apply
 * the flags. During the commit an active effect can suppress others by tag. Effects not found
 * among the children are fetched from the shared EffectContainer on demand and added to the table.
 * Permanent effects are fetched the same way but kept out of the table, so they run once and
 * destroy themselves.
 */
using System.Collections.Generic;
using Assets.A_A_Test_place.Script;
using Assets.Scripts.Animations;
using Assets.Scripts.Effects;
using Assets.Scripts.Engine;
using Assets.Scripts.Log;
using Assets.Scripts.UI.Global;
using UnityEngine;

namespace Assets.Scripts.Game
{
	public class GameUnitEffects : MonoBehaviour
	{
		public string Prefix { get; set; }
		public bool IsEnemyEffects;

		public GameObject[] EffectsParent;
		public RendererModifier MinionPicture;
		public RendererModifier Minion;

		/// <summary>
		/// Both dictionaries must hold the same keys, because CommitEffects reads the flag for
		/// every key in _objectsWithEffects.
		/// </summary>
		private Dictionary<string, EffectSkeleton> _objectsWithEffects = new Dictionary<string, EffectSkeleton>();
		private Dictionary<string, bool> _effectsActiveState = new Dictionary<string, bool>();

		public void Awake()
		{
			foreach (var effectsNode in EffectsParent)
			{
				if (effectsNode != null)
				{
					foreach (var effectSkeleton in effectsNode.GetComponentsInChildren<EffectSkeleton>())
					{
						// A skeleton's object name may list several effect names separated by ';'.
						// For example, "Burn;Fire" registers the same skeleton under "burn" and
						// "fire". All entries start inactive, and the commit at the end of Awake
						// disables them.
						var effectNames = effectSkeleton.name.Split(';');
						foreach (var effectName in effectNames)
						{
							_objectsWithEffects[effectName.ToLower()] = effectSkeleton;
							_effectsActiveState[effectName.ToLower()] = false;
						}
					}
				}
			}
			CommitEffects();
		}

		public EffectSkeleton ActivateUnitEffect(string name, EffectSkeletonInfo effectInfo = null)
		{
			if (name == null)
			{
				name = string.Empty;
			}

			name = name.ToLower();

			// A prefixed name is preferred whenever the container holds it, so one effect tag can
			// resolve to a per-unit prefixed variant.
			if (EffectContainer.Instance.Contains(Prefix + name, IsEnemyEffects))
			{
				name = Prefix + name;
			}

			
			// For a name already in the table, only the flag is set and the method returns null.
			// The effect appears at the next CommitEffects.
			if (_effectsActiveState.ContainsKey(name))
			{
				_effectsActiveState[name] = true;
			}
			else if (EffectContainer.Instance.Contains(name, IsEnemyEffects))
			{
				// The shared container is parented here with identity position and scale while the
				// effect is made, and is detached again afterwards.
				EffectContainer.Instance.gameObject.transform.parent = transform;
				EffectContainer.Instance.gameObject.transform.localPosition = new Vector3(0, 0, 0);
                EffectContainer.Instance.gameObject.transform.localScale = new Vector3(1, 1, 1);
				var effectSkeleton = EffectContainer.Instance.GetEffect(name, IsEnemyEffects, effectInfo);
				if (effectSkeleton != null)
				{
					effectSkeleton.MinionPicture = MinionPicture;
					effectSkeleton.transform.parent = transform;
					_objectsWithEffects[name] = effectSkeleton;
					// A newly registered effect is marked active like a known one, so the next
					// commit enables it.
					_effectsActiveState[name] = true;
				}
				EffectContainer.Instance.gameObject.transform.parent = null;
				return effectSkeleton;
			}
			return null;
		}

		/// <summary>
		/// Permanent effects are never added to the tables, so ClearEffects and CommitEffects don't
		/// touch them. The skeleton is enabled with the given delay and then told to destroy
		/// itself.
		/// </summary>
		public EffectSkeleton ActivatePermanentUnitEffect(string name, EffectSkeletonInfo effectInfo = null,
			float delay = 0, bool setEulerAngles = false)
		{
			if (name == null)
			{
				name = string.Empty;
			}

			name = name.ToLower();

			if (EffectContainer.Instance.Contains(Prefix + name, IsEnemyEffects))
			{
				name = Prefix + name;
			}

			ScLogger.I("Perma effect activate: " + name, ScLogger.ModuleType.Effects);
			if (EffectContainer.Instance.Contains(name, IsEnemyEffects))
			{
				EffectContainer.Instance.gameObject.transform.parent = transform;
				EffectContainer.Instance.gameObject.transform.localPosition = new Vector3(0, 0, 0);
				EffectContainer.Instance.gameObject.transform.localScale = new Vector3(1, 1, 1);
				var effectSkeleton = EffectContainer.Instance.GetEffect(name, IsEnemyEffects, effectInfo);
				if (effectSkeleton != null)
				{
					effectSkeleton.MinionPicture = MinionPicture;
					effectSkeleton.transform.parent = transform;
					if (setEulerAngles)
					{
						effectSkeleton.transform.localEulerAngles = new Vector3(0,0,0);	
					}

					effectSkeleton.Delay = delay;
					effectSkeleton.IsEnabled = true;
					effectSkeleton.DestroyEffect();
				}

				EffectContainer.Instance.gameObject.transform.parent = null;
				return effectSkeleton;
			}
			return null;
		}

		public void ClearEffects()
		{
			// The keys are copied first because assigning dictionary values while enumerating that
			// same dictionary throws.
			var keys = new List<string>();
			foreach (var pair in _effectsActiveState)
			{
				keys.Add(pair.Key);
			}
			foreach (var key in keys)
			{
				_effectsActiveState[key] = false;
			}
		}

		/// <summary>
		/// An effect is enabled only if its flag is set and no active effect lists its name in
		/// BlockedTags. For example, an active "shield" whose BlockedTags is "glow" keeps an active
		/// "glow" switched off. With forceDisable, effects that stay off get ForceDisableEffect
		/// instead of only IsEnabled set to false.
		/// </summary>
		public void CommitEffects(bool forceDisable = false)
		{
			var disableTags = new HashSet<string>();
			var activateEffects = new HashSet<EffectSkeleton>();
			foreach (var pair in _objectsWithEffects)
			{
				if (pair.Value != null && _effectsActiveState[pair.Key])
				{
					activateEffects.Add(pair.Value);
					var blockedTags = pair.Value.BlockedTags.Split(';');
					foreach (var blockedTag in blockedTags)
					{
						disableTags.Add(blockedTag);
					}
				}
			}

			if (forceDisable)
			{
				foreach (var pair in _objectsWithEffects)
				{
					if (activateEffects.Contains(pair.Value) && !disableTags.Contains(pair.Key))
					{
						pair.Value.IsEnabled = true;
					}
					else
					{
						pair.Value.ForceDisableEffect();
					}
				}
			}
			else
			{
				foreach (var pair in _objectsWithEffects)
				{
					pair.Value.IsEnabled = activateEffects.Contains(pair.Value) && !disableTags.Contains(pair.Key);
				}
			}
		}
	}
}
