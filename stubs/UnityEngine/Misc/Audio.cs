// Stand-in for Unity's UnityEngine.AudioSource and AudioClip: no sound; a source plays from Play until Stop or Pause.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public AudioClip()
        {
        }

        /// <summary>Seconds; a placeholder clip has none.</summary>
        public float length { get; internal set; }
    }

    public sealed class AudioSource : Behaviour
    {
        private float _volume = 1f;
        private bool _playing;

        public AudioClip clip { get; set; }

        /// <summary>Clamped to 0..1.</summary>
        public float volume
        {
            get { return _volume; }
            set { _volume = Mathf.Clamp01(value); }
        }

        public bool loop { get; set; }

        public bool ignoreListenerVolume { get; set; }

        public bool isPlaying
        {
            get { return _playing && clip != null && isActiveAndEnabled; }
        }

        public void Play()
        {
            _playing = clip != null;
        }

        public void Stop()
        {
            _playing = false;
        }

        public void Pause()
        {
            _playing = false;
        }
    }
}
