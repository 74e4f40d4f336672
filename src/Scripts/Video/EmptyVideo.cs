/*
 * A no-op AbstractVideo. Its playback and load calls do nothing, its flag and progress setters are
 * ignored, and its getters return false and 0. Callbacks set on it are stored but never raised.
 */
namespace Assets.Scripts.Video
{
    public class EmptyVideo : AbstractVideo
    {
        public EmptyVideo(string path) : base(path)
        {
            
        }

        public override bool AutoPlay {
            get { return false; }
            set { }
        }

        public override bool Loop {
            get { return false; }
            set { }
        }

        public override void Play()
        {
        }

        public override void Pause()
        {
        }

        public override void Stop()
        {
        }

        public override void Load()
        {
        }

        public override void Unload()
        {
        }

        public override float Progress
        {
            get { return 0; }
            set { }
        }
    }
}
