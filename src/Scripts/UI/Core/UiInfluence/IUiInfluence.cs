using System;

namespace Assets.Scripts.UI.Core.UiInfluence
{
    /// <summary>
    /// An on-screen control that runs one handler when the user acts on it. Registering again
    /// replaces the handler bound to the same control.
    /// </summary>
    public interface IUiInfluence
    {
        void Register(Action action);

        void Unregister();
    }
}
