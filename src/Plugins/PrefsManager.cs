/*
 * Holds developer switches that LateAwake reads once from PlayerPrefs, each under "dev_" plus the
 * field's name, and keeps the singleton alive across logout. Booleans are stored as ints, while
 * strings and the logger level are stored as their own types. Save writes back only the server key
 * and four booleans, so changes to the other fields last only for the session.
 */
using Assets.Scripts.ClientServerInteraction;
using Assets.Scripts.Engine;
using UnityEngine;

namespace Assets.Plugins
{
    /// <summary>
    /// Developer switches kept in player prefs; all of them are off until set, and the game server is the
    /// live one.
    /// </summary>
    public class PrefsManager : UnitySingleton<PrefsManager>
    {
        /// <summary>
        /// Prefixes every key, so FakeAuth is stored as "dev_FakeAuth".
        /// </summary>
        private const string KEY_PREFIX = "dev_";

        public bool FakeAuth;
        public bool FakeDeviceAccount;
        public string FakeLogin = string.Empty;
        public bool DisableLock;
        public bool SkipTutorial;
        public bool DEVMODE;
        public bool GameServerSwitcherEnabled;
        /// <summary>
        /// These initializers are overwritten in LateAwake, either by the stored value or by the
        /// same default when the key is absent.
        /// </summary>
        public string GameServer = ClientServerConst.LIVE_SERVER_KEY;
        public bool EnableOldFormat;
        public bool LeaveAnalyticPacks;
        public int CurrentLoggerLevel = 1;
        public string InfinarioId = string.Empty;
        public string AssetBundlesUrl = string.Empty;
        public bool LogEnabled;
        public bool ReplayEnabled;
        public bool EmotesBlocked;
        public bool DynamicPlanet;

        protected override void LateAwake()
        {
            base.LateAwake();
            DontDestroyAfterLogout();
            FakeAuth = ReadBool("FakeAuth");
            FakeDeviceAccount = ReadBool("FakeDeviceAccount");
            // Strings fall back to empty, except GameServer, which falls back to the live server
            // key.
            FakeLogin = PlayerPrefs.GetString(KEY_PREFIX + "FakeLogin", string.Empty);
            DisableLock = ReadBool("DisableLock");
            SkipTutorial = ReadBool("SkipTutorial");
            DEVMODE = ReadBool("DEVMODE");
            GameServerSwitcherEnabled = ReadBool("GameServerSwitcherEnabled");
            GameServer = PlayerPrefs.GetString(KEY_PREFIX + "GameServer", ClientServerConst.LIVE_SERVER_KEY);
            EnableOldFormat = ReadBool("EnableOldFormat");
            LeaveAnalyticPacks = ReadBool("LeaveAnalyticPacks");
            CurrentLoggerLevel = PlayerPrefs.GetInt(KEY_PREFIX + "CurrentLoggerLevel", 1);
            InfinarioId = PlayerPrefs.GetString(KEY_PREFIX + "InfinarioId", string.Empty);
            AssetBundlesUrl = PlayerPrefs.GetString(KEY_PREFIX + "AssetBundlesUrl", string.Empty);
            LogEnabled = ReadBool("LogEnabled");
            ReplayEnabled = ReadBool("ReplayEnabled");
            EmotesBlocked = ReadBool("EmotesBlocked");
            DynamicPlanet = ReadBool("DynamicPlanet");
        }

        /// <summary>
        /// Writes the switches that the settings screen changes.
        /// </summary>
        public void Save()
        {
            // A null server is written as an empty string; once that key exists, the next load
            // reads it back as empty rather than as the live key.
            PlayerPrefs.SetString(KEY_PREFIX + "GameServer", GameServer ?? string.Empty);
            PlayerPrefs.SetInt(KEY_PREFIX + "LogEnabled", LogEnabled ? 1 : 0);
            PlayerPrefs.SetInt(KEY_PREFIX + "ReplayEnabled", ReplayEnabled ? 1 : 0);
            PlayerPrefs.SetInt(KEY_PREFIX + "EmotesBlocked", EmotesBlocked ? 1 : 0);
            PlayerPrefs.SetInt(KEY_PREFIX + "DynamicPlanet", DynamicPlanet ? 1 : 0);
            PlayerPrefs.Save();
        }

        private static bool ReadBool(string name)
        {
            // A missing key gives 0 and so false; any nonzero int, such as 2, reads as true.
            return PlayerPrefs.GetInt(KEY_PREFIX + name, 0) != 0;
        }
    }
}
