/*
 * Two tables keyed by button type. GetCommandByType looks in the overrides first and only then in
 * the registered commands, and Execute runs whatever it finds. A type in neither table is logged
 * as an error and yields a command with no action, so executing it does nothing more.
 */
using System.Collections.Generic;
using Assets.Scripts.Events;
using Assets.Scripts.Log;

namespace Assets.Scripts.UI.Core.ButtonCommands
{
    /// <summary>
    /// The registered command of each button type; an override (set by a tutorial, say) runs instead
    /// of the registered command until it is removed.
    /// </summary>
    public class ButtonCommandsStorage : IButtonCommandsStorage
    {
        private readonly Dictionary<ButtonCommandTypes, ButtonCommand> _commands = new Dictionary<ButtonCommandTypes, ButtonCommand>();
        private readonly Dictionary<ButtonCommandTypes, ButtonCommand> _overrides = new Dictionary<ButtonCommandTypes, ButtonCommand>();

        public void Register(ButtonCommandTypes type, ButtonCommand command)
        {
            // Registering a type again replaces its command.
            _commands[type] = command;
        }

        public ButtonCommand GetCommandByType(ButtonCommandTypes type)
        {
            ButtonCommand command;
            if (_overrides.TryGetValue(type, out command) || _commands.TryGetValue(type, out command))
            {
                return command;
            }
            ScLogger.E("No command registered for " + type, ScLogger.ModuleType.UserInteraction);
            return new ButtonCommand(null);
        }

        public void Execute(ButtonCommandTypes type, CustomObject data)
        {
            GetCommandByType(type).Invoke(data);
        }

        public void AddActionOverride(ButtonCommandTypes type, ButtonCommand command)
        {
            // There is one override per type. A new one replaces the old, and removing it goes
            // back to the registered command, not to an earlier override.
            _overrides[type] = command;
        }

        public void RemoveActionOverride(ButtonCommandTypes type)
        {
            // Removing a type that has no override does nothing.
            _overrides.Remove(type);
        }

        public bool HasActionOverride(ButtonCommandTypes type)
        {
            return _overrides.ContainsKey(type);
        }
    }
}
