// Stand-in for Unity's UnityEngine.SystemInfo, QualitySettings, Cursor, TouchScreenKeyboard, CrashReport: a desktop player.
using System;
using System.Collections.Generic;
using System.IO;

// A stable device id kept in a file under persistentDataPath, a stored quality level and cursor settings, no on-screen
// keyboard and no crash reports.
namespace UnityEngine
{
    public static class SystemInfo
    {
        private const string DeviceIdFile = "device-id";
        private static readonly Dictionary<string, string> DeviceIds = new Dictionary<string, string>();

        /// <summary>Made once per data folder and kept in a file there, so it stays the same across runs.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, DeviceIdFile);
                string id;
                if (DeviceIds.TryGetValue(path, out id) && File.Exists(path))
                {
                    return id;
                }
                id = File.Exists(path) ? File.ReadAllText(path).Trim() : "";
                if (id.Length == 0)
                {
                    id = Guid.NewGuid().ToString("N");
                    File.WriteAllText(path, id);
                }
                DeviceIds[path] = id;
                return id;
            }
        }

        public static string deviceModel
        {
            get { return "PC"; }
        }

        public static string deviceName
        {
            get { return Environment.MachineName; }
        }

        public static string operatingSystem
        {
            get { return Environment.OSVersion.ToString(); }
        }
    }

    public static class QualitySettings
    {
        private static readonly string[] Names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        private static int _level = Names.Length - 1;

        public static string[] names
        {
            get { return (string[])Names.Clone(); }
        }

        public static int vSyncCount { get; set; } = 1;

        public static int GetQualityLevel()
        {
            return _level;
        }

        public static void SetQualityLevel(int index)
        {
            SetQualityLevel(index, true);
        }

        /// <summary>Kept within the known levels.</summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            _level = Mathf.Clamp(index, 0, Names.Length - 1);
        }
    }

    public enum CursorMode
    {
        Auto = 0,
        ForceSoftware = 1
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;

        /// <summary>The cursor image last set (null: the system arrow).</summary>
        internal static Texture2D Texture { get; private set; }

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            Texture = texture;
        }
    }

    public static class TouchScreenKeyboard
    {
        public static bool isSupported
        {
            get { return false; }
        }

        public static bool visible
        {
            get { return false; }
        }

        public static Rect area
        {
            get { return Rect.zero; }
        }
    }

    public sealed class CrashReport
    {
        private CrashReport()
        {
        }

        public static CrashReport[] reports
        {
            get { return new CrashReport[0]; }
        }

        public string text { get; private set; }

        public DateTime time { get; private set; }
    }
}
