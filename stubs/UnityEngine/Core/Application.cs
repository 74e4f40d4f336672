// Stand-in for Unity's UnityEngine.Application: reads as the desktop player; Quit ends the frame loop; OpenURL logs.
using System;

namespace UnityEngine
{
    /// <summary>
    /// The platform, editor, playing and language checks always give fixed answers here (a Windows
    /// player, not the editor, playing, English), where Unity reports the real machine.
    /// </summary>
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public static class Application
    {
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.WindowsPlayer; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isMobilePlatform
        {
            get { return false; }
        }

        public static string persistentDataPath
        {
            get { return EngineLoop.DataPath; }
        }

        public static string dataPath
        {
            get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); }
        }

        public static string temporaryCachePath
        {
            get { return System.IO.Path.GetTempPath(); }
        }

        public static string version { get; set; } = "1.0";

        public static int targetFrameRate { get; set; } = -1;

        public static SystemLanguage systemLanguage
        {
            get { return SystemLanguage.English; }
        }

        public static void Quit()
        {
            EngineLoop.Quit();
        }

        /// <summary>
        /// Only logs the address, where Unity would open it.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }
    }

    public enum SystemLanguage
    {
        English = 10,
        Russian = 30,
        Unknown = 42
    }
}
