/*
 * Singleton that caches downloaded tutorial videos under persistentDataPath/Tutorials and
 * remembers, in preferences, the id and hash each file was downloaded for. GetOrDownloadVideo
 * reports success at once when the stored hash matches and the file exists. Otherwise it cancels
 * any running download and starts a coroutine that fetches the link with WWW, writes the bytes,
 * records the id and hash, and saves the list. Only one download runs at a time, and onFinish gets
 * false on a download, directory or write error. LateAwake loads the saved list.
 */
using System;
using System.Collections;
using UniLinq;
using Assets.Scripts.Analytics;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.FileManager;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Log;
using Assets.Scripts.Serialization;
using UnityEngine;

namespace Assets.Scripts.Video
{
    public class VideoTutorialStorage : UnitySingleton<VideoTutorialStorage>
    {
        /// <summary>
        /// Cache record for one downloaded file; separate from the Video namespace's VideoItem
        /// class.
        /// </summary>
        protected class VideoItem
        {
            public string Id;
            public string Hash;
        }

        private const string TutorialsFolderName = "Tutorials";
        private const string VideoTutorialsStorageKey = "videotutorials";
        private const string VideoTutorialIdKey = "id";
        private const string VideoTutorialHashKey = "hash";
        
        private WWW _currentDownloadingVideo;
        private Coroutine _currentCoroutine;
        private readonly System.Collections.Generic.List<VideoItem> _items = new System.Collections.Generic.List<VideoItem>();

        protected override void LateAwake()
        {
            base.LateAwake();
            Load();
        }

        public string GetVideoPath(VideoTutorialItem description)
        {
            // Spaces in the id become underscores, so id "a b" maps to
            // persistentDataPath/Tutorials/a_b.mp4.
            return Application.persistentDataPath + "/" + TutorialsFolderName + "/" + description.Id.Replace(" ", "_") + ".mp4";
        }

        public void CancelDownloading()
        {
            if (_currentDownloadingVideo != null)
            {
                // Disposing the WWW aborts the request; the stopped coroutine never calls its
                // onFinish.
                _currentDownloadingVideo.Dispose();
                _currentDownloadingVideo = null;
            }
            if (_currentCoroutine != null)
            {
                StopCoroutine(_currentCoroutine);
                _currentCoroutine = null;
            }
        }

        public void GetOrDownloadVideo(VideoTutorialItem description, Action<bool> onFinish)
        {
            // A hash mismatch, a missing record or a missing file all lead to a fresh download.
            if (_items.Exists(item => item.Id == description.Id && item.Hash == description.Hash))
            {
                if (FileManager.FileExists(GetVideoPath(description)))
                {
                    onFinish(true);
                    return;
                }
                // The stale record is dropped only in memory; it is saved again only after a
                // successful download.
                _items.RemoveAll(item => item.Id == description.Id);
            }
            
            // Starting a new download abandons the previous one, and the previous caller's
            // onFinish is never called.
            CancelDownloading();
            _currentCoroutine = StartCoroutine(DownloadVideo(description, onFinish));
            ConcreteAnalyticsEvents.StartLoadingVideoTutorial(description.Id, description.Name, description.Link);
        }

        private IEnumerator DownloadVideo(VideoTutorialItem description, Action<bool> onFinish)
        {
            _currentDownloadingVideo = new WWW(description.Link);
            // Polls once per frame until the request completes, whether it succeeds or fails.
            while (!_currentDownloadingVideo.isDone)
            {
                yield return null;
            }

            string error = _currentDownloadingVideo.error;
            if (string.IsNullOrEmpty(error))
            {
                if (!FileManager.DirectoryExists(Application.persistentDataPath + "/" + TutorialsFolderName))
                {
                    try
                    {
                        FileManager.CreateDirectory(Application.persistentDataPath + "/" + TutorialsFolderName);
                    }
                    catch
                    {
                        ScLogger.E("Can not create directory at path \"" + Application.persistentDataPath + "/" + TutorialsFolderName + "\"! ");
                        EndDownloading(onFinish, false);
                        yield break;
                    }
                }

                try
                {
                    FileManager.WriteAllBytes(GetVideoPath(description), _currentDownloadingVideo.bytes);
                }
                catch
                {
                    ScLogger.E("Can not write in file \"" + GetVideoPath(description) + "\"! ");
                    EndDownloading(onFinish, false);
                    yield break;
                }

                // Updates an existing record instead of adding a second one with the same id.
                if (_items.Exists(item => item.Id == description.Id))
                {
                    _items.First(item => item.Id == description.Id).Hash = description.Hash;
                }
                else
                {
                    _items.Add(new VideoItem{Id = description.Id, Hash = description.Hash});
                }
                Save();
                
                onFinish(true);
            }
            else
            {
                ScLogger.E("Can not download video " + "\"" + description.Name + "\"! " + _currentDownloadingVideo.error);
                EndDownloading(onFinish, false);
                yield break;
            }
        }

        private void EndDownloading(Action<bool> onFinish, bool success)
        {
            _currentDownloadingVideo = null;
            if (onFinish != null)
            {
                onFinish(success);
            }
        }

        private void Save()
        {
            // Starts from an empty JSON array, so an empty list is saved as an array and Load
            // still recognises it.
            JSONObject array = new JSONObject(new JSONObject[0]);
            foreach (VideoItem item in _items)
            {
                JSONObject obj = new JSONObject();
                obj.AddField(VideoTutorialIdKey, item.Id);
                obj.AddField(VideoTutorialHashKey, item.Hash);
                array.Add(obj);
            }
            CustomPlayerPrefs.SetString(VideoTutorialsStorageKey, array.ToString());
            CustomPlayerPrefs.Save();
        }

        private void Load()
        {
            _items.Clear();
            
            string str = CustomPlayerPrefs.GetString(VideoTutorialsStorageKey, string.Empty);
            // An empty or non-array stored string leaves the list empty.
            JSONObject array = new JSONObject(str);
            if (array.IsArray)
            {
                for (int i = 0; i < array.Count; i++)
                {
                    JSONObject obj = array[i];
                    string id = obj.GetField(VideoTutorialIdKey).str;
                    string hash = obj.GetField(VideoTutorialHashKey).str;
                    _items.Add(new VideoItem{Id = id, Hash = hash});
                }
            }
        }
    }
}
