using System;
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Log;

namespace Assets.Scripts.Console
{
    /// <summary>
    /// The developer console's commands by name; each takes the words after the name and returns the
    /// text to show.
    /// </summary>
    public class ConsoleCommandsRepository : SimpleSingleton<ConsoleCommandsRepository>
    {
        private readonly Dictionary<string, Func<string[], string>> _commands = new Dictionary<string, Func<string[], string>>();

        /// <summary>
        /// A second command with the same name replaces the first.
        /// </summary>
        public void RegisterCommand(string name, Func<string[], string> command)
        {
            if (_commands.ContainsKey(name))
            {
                ScLogger.W("Console command " + name + " is registered again", ScLogger.ModuleType.Unknown);
            }
            _commands[name] = command;
        }

        /// <summary>
        /// Runs a typed line: the first word names the command, the others are its arguments. An unknown
        /// command gives null.
        /// </summary>
        public string ExecuteCommand(string line)
        {
            string[] words = (line ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            Func<string[], string> command;
            if (words.Length == 0 || !_commands.TryGetValue(words[0], out command))
            {
                return null;
            }
            string[] args = new string[words.Length - 1];
            Array.Copy(words, 1, args, 0, args.Length);
            return command(args);
        }
    }
}
