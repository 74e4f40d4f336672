using System;

namespace Assets.Scripts.UI.Core.UiInfluence
{
    /// <summary>
    /// An on-screen control that passes its new value to one handler. Registering again replaces
    /// the handler bound to the same control.
    /// </summary>
    public interface IUiInfluence<T>
    {
        void Register(Action<T> action);

        void Unregister();
    }
}
