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
    }
}
