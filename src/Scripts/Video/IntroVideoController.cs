/*
 * Plays the intro video once, as recorded by a count saved in preferences. Awake loads the count.
 * Init either calls the end callback immediately, if the intro was shown before, or builds a
 * VideoItem whose load handler starts the video and sound, fades the music out, and increments and
 * saves the count. Skipping takes two taps within four seconds: the first fades a hint label in,
 * Update fades it out when the window expires, and a second tap inside the window tears down the
 * video and sound. ForceSkipIntro restores the music and reports whether the intro was skipped.
 */
using System;
using Assets.Scripts.Analytics;
using Assets.Scripts.Audio;
using Assets.Scripts.Engine;
using Assets.Scripts.Serialization;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Video
{
    public class IntroVideoController : MonoBehaviour
    {
        public const float TimeBetweenTapsBeforeSkip = 4f;
        private const float FadeLabelTime = 0.4f;
        private const float ChangeMusicVolumeTime = 0.7f;
        
        [SerializeField] private Transform _videoParent;
        [SerializeField] private Text _animatedLabel;

        private VideoItem _videoItem;
        private AudioSource _soundItem;
        private Holoville.HOTween.Tweener _currentTweener;
        private float _timerSinceLastClick;
        private bool _tappedFirstTime;

        private const string IntroStorageKey = "intro_storage";
        private const string ShowedCountKey = "showed";
        private int _showedCount;

        private void Awake()
        {
            Load();
        }

        public void Init(Action onEndAction)
        {
            if (_showedCount > 0)
            {
                // The callback runs synchronously and no video object is created.
                onEndAction();
                return;
            }
            
            _videoItem = new VideoItem("Intro/Cinematic Introduction (1) 29.97 1920.1080 3000.mp4");
            _videoItem.Loop = false;
            _videoItem.AutoPlay = false;
            _videoItem.SetParent(_videoParent);
            _videoItem.SetPosition(Vector3.zero);
            // 480 by 270 is a 16:9 size.
            _videoItem.SetScale(new Vector3(480, 270, 1));
            _videoItem.AddScaler(_videoParent.GetComponent<RectTransform>());
            _videoItem.SetOnLoadAction(() =>
            {
                // Assume us something can go wrong with video or sound and they will be destroyed before it starts to play
                if (_videoItem != null)
                {
                    _videoItem.Play();
                    _soundItem = UnitySingleton<AudioStorage>.Instance.PlayCustomSound("intro_video", true);
                    // The count is saved only once the video has loaded, so a video that never
                    // loads will be tried again on the next launch.
                    _showedCount++;
                    Save();
                }
                // The music fade and the analytics event happen even when the video item is null.
                UnitySingleton<MusicController>.Instance.SwitchOffMusicWithTime(ChangeMusicVolumeTime);
                ConcreteAnalyticsEvents.StartWatchingIntro();
            });
            _videoItem.SetOnEndAction(() =>
            {
                if (onEndAction != null)
                {
                    onEndAction();
                }
                // On natural end the caller's callback runs before teardown. The skip path through
                // TryToSkipVideo does not call onEndAction; it returns true so the caller can
                // continue instead.
                ForceSkipIntro(false);
            });
            _videoItem.Load();
        }

        private void Update()
        {
            if (_tappedFirstTime)
            {
                _timerSinceLastClick += Time.deltaTime;
                if (_timerSinceLastClick > TimeBetweenTapsBeforeSkip)
                {
                    _tappedFirstTime = false;
                    _timerSinceLastClick = 0;
                    AnimateLabel(0);
                }
            }
        }

        public bool TryToSkipVideo()
        {
            // Example: a first tap shows the label. A second tap 2 seconds later finds the timer
            // at 2, under 4, and skips. If 5 seconds had passed, Update would have cleared the
            // flag at 4 seconds, so that tap would count as a first tap again.
            if (_timerSinceLastClick < TimeBetweenTapsBeforeSkip && _tappedFirstTime)
            {
                AnimateLabel(0);
                ForceSkipIntro(true);
                return true;
            }
            if (!_tappedFirstTime)
            {
                AnimateLabel(1);
            }
            _tappedFirstTime = true;
            return false;
        }

        private void ForceSkipIntro(bool skipped)
        {
            if (_videoItem != null)
            {
                Destroy(_videoItem.GameObject);
            }
            if (_soundItem != null)
            {
                _soundItem.Stop();
                Destroy(_soundItem.gameObject);
                _soundItem = null;
            }
            UnitySingleton<MusicController>.Instance.SwitchOnMusicWithTime(ChangeMusicVolumeTime);
            ConcreteAnalyticsEvents.EndWatchingIntro(skipped);
        }

        private void AnimateLabel(float toAlpha)
        {
            // Kills any running fade so that two tweens never drive the label colour at once.
            if (_currentTweener != null)
            {
                _currentTweener.Kill();
                _currentTweener = null;
            }
            Color previousColor = _animatedLabel.color;
            // Tweens only the alpha and keeps the label's current RGB.
            _currentTweener = Holoville.HOTween.HOTween.To(_animatedLabel, FadeLabelTime, "color", new Color(previousColor.r, previousColor.g, previousColor.b, toAlpha));
        }

        private void Save()
        {
            JSONObject jsonObject = new JSONObject();

            jsonObject.AddField(ShowedCountKey, _showedCount);
                
            CustomPlayerPrefs.SetString(IntroStorageKey, jsonObject.ToString());
            CustomPlayerPrefs.Save();
        }

        private void Load()
        {
            string str = CustomPlayerPrefs.GetString(IntroStorageKey);
            // With nothing stored the count stays 0, so the intro is shown.
            if (string.IsNullOrEmpty(str))
            {
                return;
            }

            JSONObject jsonObject = new JSONObject(str);
                
            // Reads into the field by reference; if the key is missing, the fallback sets the
            // count to 0.
            jsonObject.GetField(ref _showedCount, ShowedCountKey, s => _showedCount = 0);
        }
    }
}
