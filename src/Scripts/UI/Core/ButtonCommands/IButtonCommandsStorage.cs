/*
 * Contract for registering, finding and running button commands by type, with a replaceable
 * override per type; ButtonCommandsStorage implements it.
 */
using Assets.Scripts.Events;

namespace Assets.Scripts.UI.Core.ButtonCommands
{
    public interface IButtonCommandsStorage
    {
        void Register(ButtonCommandTypes type, ButtonCommand command);

        ButtonCommand GetCommandByType(ButtonCommandTypes type);

        void Execute(ButtonCommandTypes type, CustomObject data);

        void AddActionOverride(ButtonCommandTypes type, ButtonCommand command);

        void RemoveActionOverride(ButtonCommandTypes type);

        bool HasActionOverride(ButtonCommandTypes type);
    }
}
