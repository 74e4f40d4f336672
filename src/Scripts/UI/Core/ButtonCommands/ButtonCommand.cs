using System;
using Assets.Scripts.Events;

namespace Assets.Scripts.UI.Core.ButtonCommands
{
    /// <summary>
    /// What a button of a given command type does.
    /// </summary>
    public class ButtonCommand
    {
        private readonly Action<CustomObject> _action;

        public ButtonCommand(Action<CustomObject> action)
        {
            _action = action;
        }

        public void Invoke(CustomObject data)
        {
            if (_action != null)
            {
                _action(data);
            }
        }
    }
}
