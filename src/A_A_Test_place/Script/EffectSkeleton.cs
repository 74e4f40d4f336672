using Assets.Scripts.Animations;
using Assets.Scripts.Effects;
using UnityEngine;

namespace Assets.A_A_Test_place.Script
{
	/// <summary>
	/// Root of one visual effect. Its child objects are the effect's content: they are shown
	/// Delay seconds after the effect is enabled and hidden when it is disabled, while the root
	/// stays active so the components on it keep running.
	/// </summary>
	public class EffectSkeleton : MonoBehaviour
	{
		/// <summary>
		/// Effect names, separated by ';', that this effect hides while it is enabled.
		/// </summary>
		public string BlockedTags = string.Empty;

		public float Delay;

		/// <summary>
		/// Lifetime after the delay of an effect that destroys itself.
		/// </summary>
		public float DestroyTime = 2f;

		public RendererModifier MinionPicture;

		private bool _isEnabled;
		private bool _contentShown = true;
		private float _showTime;

		public bool IsEnabled
		{
			get { return _isEnabled; }
			set
			{
				if (_isEnabled == value)
				{
					return;
				}
				_isEnabled = value;
				if (_isEnabled)
				{
					_showTime = Time.time + Delay;
					if (Delay <= 0f)
					{
						SetContentShown(true);
					}
				}
				else
				{
					SetContentShown(false);
				}
			}
		}

		private void Awake()
		{
			if (!_isEnabled)
			{
				SetContentShown(false);
			}
		}

		private void Update()
		{
			if (_isEnabled && !_contentShown && Time.time >= _showTime)
			{
				SetContentShown(true);
			}
		}

		/// <summary>
		/// Hands each entity component of the effect the parameter stored under its tag.
		/// </summary>
		public void Init(EffectSkeletonInfo info)
		{
			if (info == null)
			{
				return;
			}
			foreach (var entity in GetComponentsInChildren<BaseEntityInfo>(true))
			{
				EffectParamContainer param;
				if (entity.Tag != null && info.EntityObjects.TryGetValue(entity.Tag, out param))
				{
					entity.InitWithParam(param);
				}
			}
		}

		/// <summary>
		/// Turns the effect off at once, stopping its particles instead of letting them fade out.
		/// </summary>
		public void ForceDisableEffect()
		{
			foreach (var particles in GetComponentsInChildren<ParticleSystem>(true))
			{
				particles.Stop();
				particles.Clear();
			}
			_isEnabled = false;
			SetContentShown(false);
		}

		/// <summary>
		/// Removes the effect once its delay and lifetime have passed.
		/// </summary>
		public void DestroyEffect()
		{
			Destroy(gameObject, Mathf.Max(0f, Delay) + DestroyTime);
		}

		private void SetContentShown(bool shown)
		{
			_contentShown = shown;
			foreach (Transform child in transform)
			{
				child.gameObject.SetActive(shown);
			}
		}
	}
}
