using System;
using Assets.Scripts.Events;

namespace Assets.Scripts.ClientServerInteraction.ConnectorsToServer.Interface
{
    /// <summary>
    /// One sign-in method: it gets a session id from the server's HTTP API and reports progress
    /// while it works.
    /// </summary>
    public interface IConnectorToServer
    {
        bool InProgress { get; }

        bool AuthorizationInProcess { get; }

        string PlayerId { get; }

        void Init(Action onLoginFailed = null);

        void Connect();

        void OnNewSession(CustomObject unused);
    }
}
