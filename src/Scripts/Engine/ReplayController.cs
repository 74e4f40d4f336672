/*
 * Records the server messages of one game as a JSON list and writes them, encoded, to a file named
 * from the start time under the analytics pack path. StartGame opens the file and an empty list,
 * LogResponse appends each message stamped with ticks since the start, and EndGame writes the
 * list, registers it in Games and closes the file. Calls outside a StartGame and EndGame pair are
 * ignored, because _curFileName is null then. RemoveGame deletes both a Games entry and its file.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections.Generic;
using System.Text;

using Assets.Plugins;

namespace Assets.Scripts.Engine
{
    public class ReplayController : UnitySingleton<ReplayController>
    {
        /// <summary>
        /// Number of stored games at which ClearOldGames starts trimming.
        /// </summary>
        public const int MAX_COUNT = 10;
        Dictionary<string, JSONObject> _games = new Dictionary<string, JSONObject>();
        private string _curFileName;
        private JSONObject _curGame;
        private long _gameStartTime;
        private string _selectedReplay;
        StreamWriter _fileStream;

        public Dictionary<string, JSONObject> Games
        {
            get
            {
                return _games;
            }
        }

        public string SelectedReplay
        {
            get
            {
                return _selectedReplay;
            }
            set
            {
                _selectedReplay = value;
            }
        }

        public string GlobalPath
        {
            get
            {
                return Application.persistentDataPath;
            }
        }

        public void StartGame()
        {
            // One tick is 100 nanoseconds. This value names the file and is the zero point for
            // LogResponse offsets.
            long time = DateTime.Now.Ticks;
            _curFileName = UnitySingleton<ClientServerAnalytics>.Instance.CurrentPack.Path + "/game" + time + ".txt";
            _curGame = new JSONObject(new JSONObject[0]);
            _gameStartTime = time;
            Directory.CreateDirectory(UnitySingleton<ClientServerAnalytics>.Instance.CurrentPack.Path);
            _fileStream = new StreamWriter(_curFileName);
        }

        public void EndGame()
        {
            if (_curFileName == null)
            {
                return;
            }
            SaveToFile();
            // The key drops the first GlobalPath.Length + 1 characters of the file path, which is
            // persistentDataPath and its separator when the pack path lies under it. RemoveGame
            // rebuilds the full path from that key. Dictionary.Add throws if the key already
            // exists.
            Games.Add(_curFileName.Substring(GlobalPath.Length + 1), _curGame);
            _curFileName = null;
            if (_fileStream != null)
            {
                _fileStream.Close();
                _fileStream = null;
            }
        }

        public void LogResponse(long timeTicks, JSONObject message)
        {
            if (_curFileName == null)
            {
                return;
            }
            // Example: a message arriving 10,000,000 ticks (one second) after the start gets
            // timesincestartup "10000000".
            message.SetField("timesincestartup", (timeTicks - _gameStartTime).ToString());
            _curGame.Add(message);
        }

        private void SaveToFile()
        {
            if (!UnitySingleton<ClientServerAnalytics>.HasInstance())
            {
                return;
            }
            if (!UnitySingleton<PrefsManager>.HasInstance())
            {
                return;
            }
            // Nothing is written when the logger level is above 1; EndGame still registers the
            // game in memory.
            if (UnitySingleton<PrefsManager>.Instance.CurrentLoggerLevel > 1)
            {
                return;
            }

            Directory.CreateDirectory(UnitySingleton<ClientServerAnalytics>.Instance.CurrentPack.Path);
            if (_fileStream != null)
            {
                // The whole game goes out as a single line: the JSON text passed through
                // Encoder.EncodeString.
                _fileStream.WriteLine(Encoder.EncodeString(_curGame.ToString(true)));
            }
        }

        public void RemoveGame(string id)
        {
            if (Games.ContainsKey(id))
            {
                File.Delete(GlobalPath + "/" + id);
                Games.Remove(id);
            }
        }

        protected override void LateAwake()
        {
            string[] inputfiles = Directory.GetFiles(GlobalPath, "*.txt", SearchOption.AllDirectories);
        }

        private void ClearOldGames()
        {
            // With at least MAX_COUNT games, removes all keys except the last MAX_COUNT in
            // enumeration order. For example, 13 games remove the first 3. Exactly 10 remove none,
            // because the key list is cleared.
            int max = MAX_COUNT;
            if (_games.Count < max)
            {
                return;
            }
            List<string> keys = new List<string>();
            foreach (KeyValuePair<string, JSONObject> pair in _games)
            {
                keys.Add(pair.Key);
            }
            if (keys.Count > max)
            {
                keys.RemoveRange(keys.Count - max, max);
            }
            else
            {
                keys.Clear();
            }
            foreach (string key in keys)
            {
                RemoveGame(key);
            }
        }

        public void Update()
        {
        }
    }
}
