/*
 * Base class for video backends. It holds a file path and four callbacks that subclasses raise,
 * and it declares the members for playback, loading, looping and progress.
 */
using System;

namespace Assets.Scripts.Video
{
    public abstract class AbstractVideo
    {
        protected string _path;
        protected Action _onLoadVideoAction;
        protected Action _onEndVideoAction;
        protected Action _onStartPlayVideoAction;
        protected Action _onPauseVideoAction;

        public AbstractVideo(string path)
        {
            _path = path;
        }

        /// <summary>
        /// The base setters only store the callback. Subclasses override them to attach the stored
        /// callback to their player's events.
        /// </summary>
        public virtual void SetOnLoadAction(Action action)
        {
            _onLoadVideoAction = action;
        }

        public virtual void SetOnEndAction(Action action)
        {
            _onEndVideoAction = action;
        }

        public virtual void SetOnStartPlayAction(Action action)
        {
            _onStartPlayVideoAction = action;
        }

        public virtual void SetOnPauseAction(Action action)
        {
            _onPauseVideoAction = action;
        }

        public abstract bool AutoPlay { get; set; }
        public abstract bool Loop { get; set; }

        public abstract void Play();
        public abstract void Pause();
        public abstract void Stop();

        public abstract void Load();
        public abstract void Unload();

        /// <summary>
        /// The units depend on the backend; EasyMovieTextureVideo maps this to its player's seek
        /// bar.
        /// </summary>
        public abstract float Progress { get; set; }
    }
}
