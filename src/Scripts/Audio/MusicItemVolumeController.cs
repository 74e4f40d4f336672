/*
 * Sets the music AudioSource's volume to AudioEnabler.MusicVolume every frame, or to 0 while a
 * GlobalHyperspaceEffect is playing. MusicController points it at each new source and pauses it so
 * that a timed fade controls the volume until it is unpaused.
 */
using Assets.Scripts.Engine;
using UnityEngine;

namespace Assets.Scripts.Audio 
{
    /// <summary>
    /// Компонент для запуска трека с нужным уровнем громкости без мерцания в начале трека
    /// </summary>
    public class MusicItemVolumeController : MonoBehaviour
    {
        private AudioSource _source;
        private bool _paused = false;

        private void Awake()
        {
            _source = GetComponent<AudioSource>();
            // Also applied in Start and UpdateSource, so a newly assigned source has its volume
            // before its first frame.
            Update();
        }

        private void Start()
        {
			Update();
        }

        public void UpdateSource(AudioSource source)
        {
            _source = source;
            Update();
        }

        public void Update()
        {
            if (_paused)
            {
                return;
            }
            
			if (_source != null)//null for music controller, that doesn't play track
			{
				if (UnitySingleton<GlobalHyperspaceEffect>.HasInstance() && UnitySingleton<GlobalHyperspaceEffect>.Instance.IsPlaying())
				{
					_source.volume = 0;
				}
				else
				{
					_source.volume = UnitySingleton<AudioEnabler>.Instance.MusicVolume;
				}
			}
        }

        public void Pause()
        {
            _paused = true;
        }

        public void Unpause()
        {
            _paused = false;
        }        
    }
}
