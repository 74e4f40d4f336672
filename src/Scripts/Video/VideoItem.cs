/*
 * Wraps a video in a scene object. The constructor instantiates the EasyMovieTexture prefab from
 * Resources and builds an EasyMovieTextureVideo on its MediaPlayerCtrl. The other members either
 * change that GameObject's transform or forward calls to the video. Callers set the flags, parent,
 * scale and callbacks before Load, as IntroVideoController does.
 */
using System;
using Assets.Scripts.Utils;
using UnityEngine;

namespace Assets.Scripts.Video
{
    public class VideoItem
    {
        private AbstractVideo _video;
        private GameObject _gameObject;

        public VideoItem(string path)
        {
            // Each VideoItem gets its own instance of the prefab, which the owner must destroy
            // through the GameObject property.
            _gameObject = (GameObject)GameObject.Instantiate(Resources.Load(EasyMovieTextureVideo.PrefabPath));
            MediaPlayerCtrl media = _gameObject.GetComponent<MediaPlayerCtrl>();
            
            _video = new EasyMovieTextureVideo(path, media);
        }

        /// <summary>
        /// Exposed so the owner can destroy the object; VideoItem has no teardown method of its
        /// own.
        /// </summary>
        public GameObject GameObject
        {
            get { return _gameObject; }
        }

        public bool AutoPlay {
            get { return _video.AutoPlay; }
            set { _video.AutoPlay = value; }
        }

        public bool Loop {
            get { return _video.Loop; }
            set { _video.Loop = value; }
        }
        
        public void SetParent(Transform parent)
        {
            // Sets the parent through transform.parent; SetPosition then places the object in
            // local coordinates.
            _gameObject.transform.parent = parent;
        }

        public void SetPosition(Vector3 pos)
        {
            _gameObject.transform.localPosition = pos;
        }

        public void SetScale(Vector3 scale)
        {
            _gameObject.transform.localScale = scale;
        }

        /// <summary>
        /// Reuses a scaler that is already on the object, so repeated calls do not stack components
        /// but only change which rect it follows.
        /// </summary>
        public void AddScaler(RectTransform rect)
        {
            var scaler = _gameObject.GetComponent<ObjectScalerDependOnRectTransform>();
            if (scaler == null)
            {
                scaler = _gameObject.AddComponent<ObjectScalerDependOnRectTransform>();
            }
            scaler.SetRect(rect);
        }

        public void Load()
        {
            _video.Load();
        }

        public void Play()
        {
            _video.Play();
        }

        public void Pause()
        {
            _video.Pause();
        }

        /// <summary>
        /// Progress uses the backend's seek-bar units.
        /// </summary>
        public void SetProgress(float progress)
        {
            _video.Progress = progress;
        }

        public float GetProgress()
        {
            return _video.Progress;
        }

        public void SetOnLoadAction(Action action)
        {
            _video.SetOnLoadAction(action);
        }

        public void SetOnStartPlayAction(Action action)
        {
            _video.SetOnStartPlayAction(action);
        }

        public void SetOnPauseAction(Action action)
        {
            _video.SetOnPauseAction(action);
        }

        public void SetOnEndAction(Action action)
        {
            _video.SetOnEndAction(action);
        }
    }
}
