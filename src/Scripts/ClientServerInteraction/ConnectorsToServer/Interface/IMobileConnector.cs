using System;
using System.Collections.Generic;

namespace Assets.Scripts.ClientServerInteraction.ConnectorsToServer.Interface
{
    /// <summary>
    /// A platform account sign-in (Google Play Games, Game Center): it signs the player in on the
    /// device and provides the fields that prove the identity to the server.
    /// </summary>
    public interface IMobileConnector
    {
        string PlayerId { get; }

        bool IsConnectionInProcess { get; }

        bool AuthFailed { get; }

        bool IsConnected { get; }

        MobileConnectorType ConnectType { get; }

        void Init(Action onLoginFailed);

        void Unsubscribe();

        void Connect();

        void CallSuccessfulLogin(string login);

        void CallFailedLogin();

        string GetAuthorizationUrl();

        string GetAuthKey();

        Dictionary<string, string> GetAuthorizationFields();
    }
}
