/*
 * Adapts a MediaPlayerCtrl to AbstractVideo by forwarding the flags, playback calls, loading and
 * seek-bar progress to it. The start-play and pause callbacks are raised right after the matching
 * player call. The load and end callbacks are attached to the player's OnReady and OnEnd when
 * their setters run.
 */
using System;

namespace Assets.Scripts.Video
{
    public class EasyMovieTextureVideo : AbstractVideo
    {
        /// <summary>
        /// Resources path from which VideoItem instantiates the prefab carrying MediaPlayerCtrl.
        /// </summary>
        public const string PrefabPath = "Video/EasyMovieTexture/VideoManager";
        
        private MediaPlayerCtrl _media;

        public EasyMovieTextureVideo(string path, MediaPlayerCtrl media) : base(path)
        {
            _media = media;
        }

        public override bool AutoPlay
        {
            get { return _media.m_bAutoPlay; }
            set { _media.m_bAutoPlay = value; }
        }

        public override bool Loop
        {
            get { return _media.m_bLoop; }
            set { _media.m_bLoop = value; }
        }

        public override void Play()
        {
            _media.Play();
            if (_onStartPlayVideoAction != null)
            {
                _onStartPlayVideoAction();
            }
        }

        public override void Pause()
        {
            _media.Pause();
            if (_onPauseVideoAction != null)
            {
                _onPauseVideoAction();
            }
        }

        public override void Stop()
        {
            // Unlike Play and Pause, Stop raises no callback.
            _media.Stop();
        }

        public override void Load()
        {
            _media.Load(_path);
        }

        public override void Unload()
        {
            _media.UnLoad();
        }

        public override float Progress
        {
            get { return _media.GetSeekBarValue(); }
            set { _media.SetSeekBarValue(value); }
        }

        public override void SetOnLoadAction(Action action)
        {
            base.SetOnLoadAction(action);
            // The handler reads the field when it fires, so a later SetOnLoadAction replaces the
            // callback. Each call also replaces the player's OnReady handler.
            _media.OnReady = () =>
            {
                if (_onLoadVideoAction != null)
                {
                    _onLoadVideoAction();
                }
            };
        }

        public override void SetOnEndAction(Action action)
        {
            base.SetOnEndAction(action);
            _media.OnEnd = () =>
            {
                // Rewinds to the start before notifying, so the end callback sees the player back
                // at position 0.
                _media.SeekTo(0);
                if (_onEndVideoAction != null)
                {
                    _onEndVideoAction();
                }
            };
        }
    }
}
