// Stand-in for Unity's UnityEngine.Rigidbody and ParticleSystem: components holding their settings; nothing is simulated.
namespace UnityEngine
{
    public sealed class Rigidbody : Component
    {
        public bool freezeRotation { get; set; }
    }

    /// <summary>Plays from Play until Stop; Clear removes the (never emitted) particles.</summary>
    public sealed class ParticleSystem : Component
    {
        private bool _playing;

        public bool isPlaying
        {
            get { return _playing; }
        }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            ForEach(withChildren, p => p._playing = true);
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
            ForEach(withChildren, p => p._playing = false);
        }

        public void Clear()
        {
            Clear(true);
        }

        /// <summary>
        /// Does nothing in this stub, which emits no particles; Unity's Clear removes the particles
        /// of this system and, with withChildren, its children.
        /// </summary>
        public void Clear(bool withChildren)
        {
        }

        private void ForEach(bool withChildren, System.Action<ParticleSystem> action)
        {
            if (!withChildren)
            {
                action(this);
                return;
            }
            foreach (ParticleSystem system in gameObject.GetComponentsInChildren<ParticleSystem>(true))
            {
                action(system);
            }
        }
    }
}
