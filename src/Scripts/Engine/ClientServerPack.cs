/*
 * Represents one diagnostic pack: a timestamped folder under persistentDataPath holding a metadata
 * file, optional crash reports and lock files. It also carries flags that ClientServerAnalytics
 * persists through SerializeToJson and InitFromJson. Lock files named with a tick count mark a
 * pack as in use: MarkAsCurrent renews them and IsCurrent reads their age. Sending zips the
 * folder, posts it with the session cookie and then deletes the zip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Game;
using UnityEngine;

namespace Assets.Scripts.Engine
{

    public class ClientServerPack
    {
        /// <summary>
        /// Not written by SerializeToJson, so a pack loaded from prefs starts with this false.
        /// </summary>
        public bool SendingInProgress { get; set; }
        private bool _isError;
        private bool _isSent;
        public bool Sent
        {
            get
            {
                return _isSent;
            }
            set
            {
                _isSent = value;
            }
        }

        private string _gameServer;
        public string GameServer
        {
            get
            {
                return _gameServer;
            }
            set
            {
                _gameServer = value;
            }
        }

        private string _path;
        public string Path
        {
            get
            {
                return _path;
            }
        }


        private string _connectionId;
        public string ConnectionId
        {
            get
            {
                return _connectionId;
            }
            set
            {
                _connectionId = value;
            }
        }

        /// <summary>
        /// The most recently added game id, or null when none has been added.
        /// </summary>
        public string GameId
        {
            get
            {
                return _gameIds.Count > 0 ? _gameIds[_gameIds.Count - 1] : null;
            }
        }

        public void AddGameId(string id)
        {
            _gameIds.Add(id);
        }

        List<string> _gameIds = new List<string>();
        string _errorDescription = string.Empty;
        string _lastMarkPath = string.Empty;


        bool _ready = true;

        public const string META_PATH = "/Metafile.json";
        public const string CRASH_REPORTS_PATH = "/CrashReport.txt";
        public const string ZIP_PACK_ID = "/client_pack.zip";
        public const string LOCK_KEY = "lock_";
        public const int CURRENT_PACK_LIFETIME = 120;

        public const string SENDING_IN_PROGRESS_KEY = "sending_in_progress";
        public const string IS_ERROR_KEY = "is_error";
        public const string ERROR_DESCRIPTION = "error_description";
        public const string SENT_KEY = "sent";
        public const string PATH_KEY = "path";
        public const string CONNECTION_ID_KEY = "connection_id";
        public const string GAME_ID_KEY = "game_id";
        public const string GAME_SERVER_KEY = "game_server";



        public JSONObject SerializeToJson()
        {
            var result = new JSONObject();
            result.AddField(IS_ERROR_KEY, _isError);
            result.AddField(SENT_KEY, _isSent);
            result.AddField(PATH_KEY, _path);
            result.AddField(ERROR_DESCRIPTION, _errorDescription);
            result.AddField(GAME_SERVER_KEY, _gameServer);
            result.AddField(CONNECTION_ID_KEY, _connectionId);

            // An explicitly empty array keeps the game id field array-typed even with no ids;
            // InitFromJson reads it back by Count and index.
            var tmp = new JSONObject(new JSONObject[0]);
            foreach (var id in _gameIds)
            {
                tmp.Add(id);
            }
            result.AddField(GAME_ID_KEY, tmp);

            return result;
        }

        public void MarkAsPackWithError(string error)
        {
            // Errors accumulate, each followed by the two characters backslash and n, and the
            // metadata file is rewritten at once.
            _errorDescription += error + "\\n";
            _isError = true;
            SaveMeta();
        }

        public ClientServerPack InitFromJson(JSONObject obj)
        {
            obj.GetField(ref _isError, IS_ERROR_KEY, null);
            obj.GetField(ref _isSent, SENT_KEY, null);
            obj.GetField(ref _path, PATH_KEY, null);
            obj.GetField(ref _errorDescription, ERROR_DESCRIPTION, null);
            obj.GetField(ref _connectionId, CONNECTION_ID_KEY, null);
            obj.GetField(ref _gameServer, GAME_SERVER_KEY, null);

            // Clearing first means re-initialising an existing object replaces its ids instead of
            // appending to them.
            _gameIds.Clear();
            var tmp = obj[GAME_ID_KEY];
            for (int i = 0; i < tmp.Count; i++)
            {
                var obj1 = tmp[i];
                _gameIds.Add(obj1.str);
            }

            // Returning this lets a caller write new ClientServerPack().InitFromJson(...) in one
            // expression, as the loader does.
            return this;
        }

        public bool ReadyForSending()
        {
            // Every condition must hold: not yet sent, not being sent, the folder exists, a
            // connection id is set and _ready is true.
            return !Sent && !SendingInProgress && IsValid()  && !string.IsNullOrEmpty(_connectionId) && _ready;
        }

        public bool IsValid()
        {
            return Directory.Exists(Path) && !string.IsNullOrEmpty(_connectionId);
        }


        public bool CanCleanPack()
        {
            // For example, a valid non-current pack with an unsent error survives. Once it is
            // marked sent, it becomes cleanable unless LeaveAnalyticPacks is on. A missing folder
            // or connection id makes any non-current pack cleanable.
            return !IsCurrent() && (!IsValid() || (!UnitySingleton<Plugins.PrefsManager>.Instance.LeaveAnalyticPacks && (!_isError || Sent)));
        }

        IEnumerator SendLogCoroutine(string sid)
        {
            try
            {
                // Every pack compresses into the same zip path in persistentDataPath. A
                // compression failure ends the coroutine before any request is made.
                lzip.compressDir(Path, 5, Application.persistentDataPath + ZIP_PACK_ID, false);
            }
            catch
            {
                yield break;
            }

            var connection = MainMenuManager.Instance.ConnectionHandler;

            var connectionIds = new List<string>();
            connectionIds.Add(ConnectionId);

            // Passes this pack's single connection id, all its game ids, the zip path, the folder
            // path and the error text to the connection handler. The result is posted as the
            // form's event field.
            var crash = connection.SendLogsToServerRequest(connectionIds, _gameIds, Application.persistentDataPath + ZIP_PACK_ID, Path, _errorDescription, true);

            WWWForm form = new WWWForm();
            form.AddField("event", crash.ToString());

            Dictionary<string, string> httpHeaders = new Dictionary<string, string>();
            // The session id travels as a sid cookie header.
            httpHeaders.Add("Cookie", "sid=" + sid);
            WWW crashRequest = new WWW(Scripts.ClientServerInteraction.ClientServerConst.SEND_CRASH_URL, form.data, httpHeaders);

            yield return crashRequest;
            if (string.IsNullOrEmpty(crashRequest.error))
            {
                var response = new JSONObject(crashRequest.text);
                // On success, GlobalManager turns the reply into a response object and performs
                // it; transport errors are only logged.
                var r = GlobalManager.Instance.CreateResponse(response);
                r.Perfom();
                Scripts.Log.ScLogger.I("Pack is sent", Scripts.Log.ScLogger.ModuleType.Analytics);
            }
            else
            {
                Scripts.Log.ScLogger.E("Can't send pack: " + crashRequest.error, Scripts.Log.ScLogger.ModuleType.Analytics);

            }

            crash = null;
            crashRequest = null;

            // References are dropped before a forced collection. The zip is then deleted whatever
            // the outcome, and any failure to delete it is ignored.
            GC.Collect();

            try
            {
                File.Delete(Application.persistentDataPath + ZIP_PACK_ID);
            }
            catch { }
        }

        public void Send(MonoBehaviour coroutineProvider, string sid)
        {
            // Set before the coroutine starts, so ReadyForSending turns false at once and the next
            // Update does not start a second send.
            SendingInProgress = true;
            coroutineProvider.StartCoroutine(SendLogCoroutine(sid));
        }

        public void MarkAsCurrent()
        {
            Directory.CreateDirectory(Path);
            // The file list is taken before the new mark exists. The loop below therefore removes
            // only older lock files, and the folder is never left without one.
            var files = Directory.GetFiles(_path);

            var markName = LOCK_KEY + DateTime.Now.Ticks;
            File.AppendAllText(Path + "/" + markName, string.Empty);
            _lastMarkPath = Path + "/" + markName;

            foreach (var file in files)
            {
                // Strips the folder path plus one separator to get the bare file name, so
                // ".../ClientPack123/lock_456" gives "lock_456".
                var name = file.Substring(_path.Length + 1);

                if (name.StartsWith(LOCK_KEY))
                {
                    File.Delete(file);
                }
            }
        }

        public void RemoveMarks()
        {
            // Only the mark made by the last MarkAsCurrent call on this object is removed; lock
            // files older than it were deleted by that call.
            if (_lastMarkPath != null && File.Exists(_lastMarkPath))
            {
                File.Delete(_lastMarkPath);
            }
        }

        public bool HasError()
        {
            return _isError;
        }

        public bool IsCurrent()
        {
            // pack may already have deleted and it can't be current
            if (Directory.Exists(_path))
            {
                var ticks = DateTime.Now.Ticks;
                var files = Directory.GetFiles(_path);
                foreach (var file in files)
                {
                    var name = file.Substring(_path.Length + 1);
                    if (name.StartsWith(LOCK_KEY))
                    {
                        var timeString = name.Substring(LOCK_KEY.Length);
                        long time = 0;
                        // A suffix that fails to parse leaves time at 0, so delta is huge and that
                        // file never counts.
                        var result = long.TryParse(timeString, out time);
                        var delta = ticks - time;
                        // 10,000,000 ticks per second × (120 + 120) gives 2,400,000,000 ticks,
                        // i.e. 240 s; any lock file younger than that makes the pack current.
                        long maxDelta = TimeSpan.TicksPerSecond * (CURRENT_PACK_LIFETIME + 120);

                        if (delta < maxDelta)
                        {
                            return true;
                        }
                    }
                }
            }

            // Without a fresh lock file, the pack is current only if it is the manager's
            // CurrentPack object.
            return UnitySingleton<ClientServerAnalytics>.Instance.CurrentPack == this;
        }

        JSONObject CreateMeta()
        {
            var meta = new JSONObject();
            meta.SetField(CONNECTION_ID_KEY, ConnectionId);
            meta.SetField(PATH_KEY, Path);
            meta.SetField("channel_id", GameId);
            meta.SetField(ERROR_DESCRIPTION, _errorDescription);
            meta.SetField(IS_ERROR_KEY, _isError);
            return meta;
        }

        public void SaveMeta()
        {
            try
            {
                Directory.CreateDirectory(Path);
                // Any IO failure is swallowed, so callers cannot tell whether the file was
                // written.
                var metaFile = new FileStream(Path + META_PATH, FileMode.OpenOrCreate, FileAccess.Write);
                using (var writer = new StreamWriter(metaFile))
                {
                    writer.Write(CreateMeta().ToString(true));
                }
            }
            catch { }
        }

        public void InitAnalytics()
        {
            // The folder name carries the creation time in ticks, so packs created at different
            // ticks get different folders.
            _path = Application.persistentDataPath + "/ClientPack" + DateTime.Now.Ticks;

            try
            {
                Directory.CreateDirectory(Path);
                SaveMeta();
            }
            catch (IOException e)
            {
                Debug.LogError(e);
            }
        }

        public void SaveCrashReports()
        {
            if (Directory.Exists(Path))
            {
                var crashReportsFile = new FileStream(Path + CRASH_REPORTS_PATH, FileMode.OpenOrCreate, FileAccess.Write);
                using (var writer = new StreamWriter(crashReportsFile))
                {
                    // Writes every report into one file. The pack is flagged as an error pack only
                    // when at least one report exists, and this method does not persist that flag
                    // itself.
                    foreach (var report in CrashReport.reports)
                    {
                        writer.Write(report.text);
                        _isError = true;
                    }
                }
            }
        }

        public void Clean()
        {
            try
            {
                // Deletes the folder with all its contents; failures such as a missing folder are
                // ignored.
                Directory.Delete(_path, true);
            }
            catch (System.Exception )
            {
            }
        }

    }
}
