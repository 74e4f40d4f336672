/*
 * Music player singleton that survives logout and plays tracks from the "music" resource
 * collection. It keeps the set of available track names, refreshed whenever an asset bundle loads,
 * and picks a random available name for each request. PlayNow plays at once and drops queued
 * requests. AddClipToQuery queues requests, and each Update drains the queue unless a track marked
 * as not overridable is still playing. Each switch fades the old AudioSource out over about a
 * second while a new one starts.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Dependencies;
using Assets.Scripts.Engine;
using Assets.Scripts.AssetManagement;
using AssetBundles;
using UnityEngine;
using Assets.Scripts.Events;

namespace Assets.Scripts.Audio
{
    public class MusicController : UnitySingleton<MusicController>
    {
        public const string HOME_MENU_THEME = "home";
        public const string RAID_MENU_THEME = "special";
        public const string GAME_THEME_1 = "ambient";
        public const string GAME_THEME_2 = "ambient2";
        public const string GAME_THEME_3 = "ambient3";
        public const string VICTORY_THEME = "victory";
        public const string DEFEAT_THEME = "defeat";
        public const string PACKS_THEME = "sfx_spaceamb";

        public const string MUSIC_COLLECTION = "music";

        /// <summary>
        /// Requests are lowercased before lookup, so only lowercase keys here can be played.
        /// </summary>
        private HashSet<string> clips = new HashSet<string>();            

        private AudioSource _audioSource;

        private MusicItemVolumeController _volumeController;

        private string _nowPlaying;
        public string NowPlaying
        {
            get { return _nowPlaying; }
        }

        /// <summary>
        /// When false, queued tracks wait until the current source stops playing.
        /// </summary>
        private bool _currentTrackCanBeOverrided = true;

        private Coroutine _currentChangeVolumeCoroutine;

        private struct Track
        {
            public bool Loop { get; set; }
            public string[] CandidateNames { get; set; }
            public bool CanBeOverrided { get; set; }
        }

        private Queue<Track> _tracksQueue = new Queue<Track>();

        protected override void LateAwake()
        {
            base.LateAwake();

            DontDestroyAfterLogout();

            _audioSource = null;

            _volumeController = gameObject.AddComponent<MusicItemVolumeController>();

            UnitySingleton<AssetManager>.Instance.AssetBundleLoaded += UpdateTracksList;
            // Called once directly so that tracks loaded before the subscription are also known.
            UpdateTracksList(null);

            GlobalRoot.Instance.EventsManager.Subscribe(Events.EventTypes.MainSocketDisconnect, OnDisconnect);
        }

        private void OnDisconnect(CustomObject obj)
        {
            Stop();
        }

        private void OnDestroy()
        {
            if (UnitySingleton<AssetManager>.HasInstance())
            {
                UnitySingleton<AssetManager>.Instance.AssetBundleLoaded -= UpdateTracksList;
            }
        }

        private void UpdateTracksList(string unusedParam)
        {
            clips.Clear();
            foreach (var clipName in SimpleSingleton<ResourceManager>.Instance.GetCollectionKeys(MUSIC_COLLECTION, ResourceType.SOUND))
            {
                clips.Add(clipName);
            }
        }

        public void AddClipToQuery(bool loop, bool canBeOverrided, params string[] clipNames)
        {
            _tracksQueue.Enqueue(new Track{CanBeOverrided = canBeOverrided, CandidateNames = clipNames, Loop = loop});
            UpdateQuery();
        }

        public void PlayNow(bool loop, bool canBeOverrided, params string[] clipNames)
        {
            _tracksQueue.Clear();
            PlayClipInternal(loop, canBeOverrided, clipNames);
        }

        public void PlayClipInternal(bool loop, bool canBeOverrided, params string[] clipNames)
        {
            var candidates = new List<string>();
            foreach (var clip in clipNames)
            {
                var cc = clip.ToLower();
                // If any candidate is already playing, the whole request is ignored, leaving the
                // track and its overridable flag unchanged.
                if (cc == _nowPlaying)
                {
                    return;
                }
                // Names missing from the loaded collection are skipped. If none remain, nothing
                // changes.
                if (!clips.Contains(cc))
                {
                    continue;
                }
                candidates.Add(cc);
            }
            if (candidates.Count == 0)
            {
                return;
            }
            _nowPlaying = candidates[Random.Range(0, candidates.Count)];
            _currentTrackCanBeOverrided = canBeOverrided;

            // The old source fades out on its own coroutine while the new one starts, so both can
            // sound for up to a second.
            StartCoroutine(FadeOutCoroutine(_audioSource));

            _audioSource = gameObject.AddComponent<AudioSource>();
            _audioSource.ignoreListenerVolume = true;
            _audioSource.loop = loop;
            _audioSource.clip = SimpleSingleton<ResourceManager>.Instance.Load<AudioClip>(MUSIC_COLLECTION, _nowPlaying);
            _audioSource.Play();            
            // Retargets the volume controller so it sets the new source and stops resetting the
            // fading one.
            _volumeController.UpdateSource(_audioSource);
        }

        private void UpdateQuery()
        {
            if (!_currentTrackCanBeOverrided)
            {
                if (_audioSource != null && _audioSource.isPlaying)
                {
                    return;
                }
            }

            // Recurses until the queue is empty or a non-overridable track is playing. Several
            // overridable requests in one frame therefore leave only the last playable one
            // sounding.
            if (_tracksQueue.Count > 0)
            {
                var query = _tracksQueue.Dequeue();
                PlayClipInternal(query.Loop, query.CanBeOverrided, query.CandidateNames);
                UpdateQuery();
            }
        }

        public void Update()
        {
            UpdateQuery();
        }

        private IEnumerator FadeOutCoroutine(AudioSource source)
        {
            if (source == null)
            {
                yield break;
            }
            if (!source.isPlaying)
            {
                Destroy(source);
                yield break;
            }
            var fadeTime = 1f;
            var totalTime = 0f;
            var curVolume = source.volume;
            // Linear fade from the starting volume: from 0.8, half a second in gives 0.4. Max
            // keeps the last step from going negative.
            while (totalTime <= fadeTime)
            {
                totalTime += Time.deltaTime;
                source.volume = Mathf.Max(0f, curVolume * (fadeTime - totalTime) / fadeTime);
                yield return null;
            }
            source.Stop();
            Destroy(source);
        }

        public void Stop()
        {
            // Clearing the name lets the same track be started again.
            StartCoroutine(FadeOutCoroutine(_audioSource));
            _audioSource = null;
            _nowPlaying = null;
		}

        public void SwitchOnMusicWithTime(float time)
        {
            if (_audioSource == null)
            {
                return;
            }

            // The duration scales with the distance left to full volume: time 2 at volume 0.25
            // takes 1.5 seconds. The controller is unpaused only when the fade completes.
            ChangeVolumeWithTime(_audioSource.volume, 1f, time * (1f - _audioSource.volume), _volumeController.Unpause);
        }

        public void SwitchOffMusicWithTime(float time)
        {
            if (_audioSource == null)
            {
                return;
            }

            // Paused first so the controller's Update does not overwrite the fade. Time 2 at
            // volume 0.5 takes 1 second.
            _volumeController.Pause();
            ChangeVolumeWithTime(_audioSource.volume, 0f, time * _audioSource.volume);
        }

        private void ChangeVolumeWithTime(float startVolume, float endVolume, float time, System.Action onFinish = null)
        {
            // A new fade cancels the running one, and the cancelled fade's onFinish never runs.
            StopCurrentCoroutine();

            // Both ends are capped at the user's music volume.
            startVolume = startVolume > UnitySingleton<AudioEnabler>.Instance.MusicVolume ? UnitySingleton<AudioEnabler>.Instance.MusicVolume : startVolume;
            endVolume = endVolume > UnitySingleton<AudioEnabler>.Instance.MusicVolume ? UnitySingleton<AudioEnabler>.Instance.MusicVolume : endVolume;

            _currentChangeVolumeCoroutine = StartCoroutine(ChangeVolumeCoroutine(startVolume, endVolume, time, onFinish));
        }

        private IEnumerator ChangeVolumeCoroutine(float startVolume, float endVolume, float time, System.Action onFinish)
        {
            float _currentTime = 0f;
            // A zero or negative time skips the loop and jumps straight to the end volume.
            while (_currentTime < time)
            {
                _currentTime += Time.deltaTime;
                // Reads _audioSource every frame, so the fade follows a source swapped in by a
                // track change and stops touching it once Stop clears it.
                if (_audioSource != null)
                {
	                _audioSource.volume = Mathf.Lerp(startVolume, endVolume, _currentTime / time);
                }
                yield return null;
            }
            if (_audioSource != null)
            {
	            _audioSource.volume = endVolume;
            }
            _currentChangeVolumeCoroutine = null;

            if (onFinish != null)
            {
                onFinish();
            }

            yield break;
        }

        private void StopCurrentCoroutine()
        {
            if (_currentChangeVolumeCoroutine != null)
            {
                StopCoroutine(_currentChangeVolumeCoroutine);
                _currentChangeVolumeCoroutine = null;
            }
        }
    }
}
