/*
 * Every public entry point passes a numeric level and a one-letter tag to Write, which is the only
 * place lines are filtered, formatted and sent out. P and Q log at the INFO level, just like I,
 * and E and LogError are identical. Whether a line is dropped or reaches the log file depends on a
 * PrefsManager instance existing. Until one exists, debug lines are dropped and nothing goes to
 * the file.
 */
using System;
using Assets.Plugins;
using Assets.Scripts.Engine;
using UnityEngine;

namespace Assets.Scripts.Log
{
    /// <summary>
    /// The game's log. Lines below PrefsManager.CurrentLoggerLevel are dropped (0 debug, 1 info, 2 warning,
    /// 3 error); the rest go to the Unity console and, when logging is on, encoded into the log file.
    /// </summary>
    public static class ScLogger
    {
        public const string LOG_FILE = "/log.txt";

        public enum ModuleType
        {
            Unknown,
            GameSocket,
            MainSocket,
            GameEvent,
            Unity,
            Analytics,
            World,
            UserInteraction,
            Server,
            Game,
            Effects
        }

        private const int DEBUG = 0;
        private const int INFO = 1;
        private const int WARNING = 2;
        private const int ERROR = 3;

        public static void D(object message, ModuleType module = ModuleType.Unknown)
        {
            Write(DEBUG, "D", message, module);
        }

        public static void I(object message, ModuleType module = ModuleType.Unknown)
        {
            Write(INFO, "I", message, module);
        }

        /// <summary>
        /// A protocol packet.
        /// </summary>
        public static void P(object message, ModuleType module = ModuleType.Unknown)
        {
            Write(INFO, "P", message, module);
        }

        /// <summary>
        /// A queued outgoing message.
        /// </summary>
        public static void Q(object message, ModuleType module = ModuleType.Unknown)
        {
            Write(INFO, "Q", message, module);
        }

        public static void W(object message, ModuleType module = ModuleType.Unknown)
        {
            Write(WARNING, "W", message, module);
        }

        public static void E(object message, ModuleType module = ModuleType.Unknown)
        {
            Write(ERROR, "E", message, module);
        }

        public static void LogError(object message, ModuleType module = ModuleType.Unknown)
        {
            Write(ERROR, "E", message, module);
        }

        /// <summary>
        /// An error logged whatever the level.
        /// </summary>
        public static void FullError(object message, ModuleType module = ModuleType.Unknown)
        {
            // No int minimum is above int.MaxValue, so the level check never drops this line, and
            // since it is at least ERROR it is sent through Debug.LogError.
            Write(int.MaxValue, "E", message, module);
        }

        private static void Write(int level, string tag, object message, ModuleType module)
        {
            bool hasPrefs = UnitySingleton<PrefsManager>.HasInstance();
            // With no PrefsManager instance the minimum is INFO, so D lines are dropped while I,
            // P, Q, W and E still reach the console.
            int minimum = hasPrefs ? UnitySingleton<PrefsManager>.Instance.CurrentLoggerLevel : INFO;
            if (level < minimum)
            {
                return;
            }
            // Enum concatenation prints the member name, so W("x", ModuleType.World) gives
            // "[W][World] x".
            string line = "[" + tag + "][" + module + "] " + message;
            // Any level of ERROR or above, including FullError's int.MaxValue, is routed to the
            // error console.
            if (level >= ERROR)
            {
                Debug.LogError(line);
            }
            else if (level == WARNING)
            {
                Debug.LogWarning(line);
            }
            else
            {
                Debug.Log(line);
            }
            if (hasPrefs && UnitySingleton<PrefsManager>.Instance.LogEnabled)
            {
                // LOG_FILE begins with a slash, so it joins persistentDataPath as a child file;
                // each line is prefixed with the local time in the sortable "s" format
                // (yyyy-MM-ddTHH:mm:ss).
                Encoder.AppendAllText(Application.persistentDataPath + LOG_FILE, DateTime.Now.ToString("s") + " " + line);
            }
        }
    }
}
