/*
 * Keeps a sound effect's AudioSource volume equal to AudioEnabler.AudioVolume. It sets the volume
 * once in Awake, then on each UpdateT it receives while enabled and subscribed to the
 * MonoBehaviourMessagesManager.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.MonoBehaviourSimulation;
using UnityEngine;

namespace Assets.Scripts.Audio
{
	public class AudioItemVolumeController : MonoBehaviour, IUpdatable
	{
		private AudioSource _source;

		private void Awake()
		{
			_source = GetComponent<AudioSource>();
			UpdateT(0f);
		}

		private void OnEnable()
		{
			UnitySingleton<MonoBehaviourMessagesManager>.Instance.Subscribe(this);
		}

		private void OnDisable()
		{
			// Skips unsubscribing when no manager instance exists.
			if (UnitySingleton<MonoBehaviourMessagesManager>.HasInstance())
			{
				UnitySingleton<MonoBehaviourMessagesManager>.Instance.Unsubscribe(this);
			}
		}

		public void UpdateT(float deltaTime)
		{
			_source.volume = UnitySingleton<AudioEnabler>.Instance.AudioVolume;
		}
	}
}
