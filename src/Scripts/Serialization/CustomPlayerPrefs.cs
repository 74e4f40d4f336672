/*
 * Static pass-through to Unity's PlayerPrefs, so that prefs are read and written in one place.
 * Each call forwards its key and value unchanged, except that a null string is stored as empty.
 */
using UnityEngine;

namespace Assets.Scripts.Serialization
{
    /// <summary>
    /// The game's access to player prefs: string, int and float values by key.
    /// </summary>
    public static class CustomPlayerPrefs
    {
        /// <summary>
        /// A missing key gives defaultValue.
        /// </summary>
        public static string GetString(string key, string defaultValue = "")
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }

        public static void SetString(string key, string value)
        {
            // After storing null, GetString returns the empty string rather than its default, and
            // HasKey is true.
            PlayerPrefs.SetString(key, value ?? string.Empty);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return PlayerPrefs.GetFloat(key, defaultValue);
        }

        public static void SetFloat(string key, float value)
        {
            PlayerPrefs.SetFloat(key, value);
        }

        public static bool HasKey(string key)
        {
            return PlayerPrefs.HasKey(key);
        }

        public static void Save()
        {
            // Writes the changed prefs to disk at once.
            PlayerPrefs.Save();
        }
    }
}
