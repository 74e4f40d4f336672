/*
 * Tracks login state for a server connection, kept in the shared GlobalManager singleton rather
 * than in the handler. Authorize sends the message built by the injected authorization type and
 * marks the state InProgress. A reply of type "out.authorization" sets Authorized when its "rc"
 * field is 0, and otherwise sets NotAuthorized and records an error. A disconnect resets the state
 * to NotAuthorized. Replies and disconnects reach these handlers only after Subscribe; Unsubscribe
 * detaches them.
 */
using Assets.Scripts.Game.GameActions;
using Assets.Scripts.Game.GameActions.Deprecated;
using Assets.Scripts.Game.Interfaces;
using UnityEngine;

using System;
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Log;

namespace Assets.Scripts.ClientServerInteraction
{
    public class AuthorizationHandler:ISubscribable
    {
        public enum AuthorizationStates
        {
            NotAuthorized=0,
            InProgress=1,
            Authorized=2
        }
        protected Connector _connector;
        private IAuthorizationType _authorizationType;

        public string Id { get; private set; }

        public string Error { get; set; }

        public AuthorizationHandler(Connector connector, IAuthorizationType authorizationType)
        {
            _connector = connector;
            _authorizationType = authorizationType;
        }

        public virtual void Authorize()
        {
            // Sends only from NotAuthorized, so calls made while a request is pending or after
            // success send nothing.
            if (SimpleSingleton<GlobalManager>.Instance.AuthorizationState == AuthorizationStates.NotAuthorized)
            {
                _connector.SendMessage(new ConnectorMessage(_authorizationType.GetAuthorizationMessage()));
                SimpleSingleton<GlobalManager>.Instance.AuthorizationState=AuthorizationStates.InProgress;
            }
        }

       protected virtual void OnDisconnect(object sender)
        {
            SimpleSingleton<GlobalManager>.Instance.AuthorizationState = AuthorizationStates.NotAuthorized;
        }

        protected virtual void OnMessageReceived(object sender, ConnectorMessage message)
        {
            string type = null;
            // If the field can't be read, the callback keeps type null, so the null check below
            // rejects the message.
            message.Content.GetField(ref type, "type", (s) => { type = null; });
            int status = -1;
            // Logs under Game for a non-main socket and under Server otherwise, including when
            // there is no connector.
            var module = (_connector != null && !_connector.IsMainSocket) ? ScLogger.ModuleType.Game : ScLogger.ModuleType.Server;
            if (type == null)
            {
                ScLogger.FullError("Message Type is null! Message Content: " + message.Content + ";\nString: " + message.StringContent, ScLogger.ModuleType.Unknown);
                return;
            }

            if (type.Equals("out.authorization"))
            {
                // A missing or unreadable rc leaves status at -1, which counts as a failed login.
                message.Content.GetField(ref status, "rc", (s) => { status = -1; });
                if (status == 0)
                {
                    SimpleSingleton<GlobalManager>.Instance.AuthorizationState = AuthorizationStates.Authorized;
                    ScLogger.I("Authorized", module);
                }
                else
                {
                    SimpleSingleton<GlobalManager>.Instance.AuthorizationState = AuthorizationStates.NotAuthorized;
                    Error = "Unknown error.";
                    ScLogger.I("NotAuthorized", module);
                }
                ScLogger.I(message.StringContent, module);
            }
        }

        public void Subscribe()
        {
            // Each call adds the handlers again with +=, so calling Subscribe twice without
            // Unsubscribe delivers every event twice.
            _connector.MessageReceived += OnMessageReceived;
            _connector.Disconnect+=OnDisconnect;
        }

        public void Unsubscribe()
        {
            _connector.MessageReceived -= OnMessageReceived;
            _connector.Disconnect -= OnDisconnect;
  }
    }
}
