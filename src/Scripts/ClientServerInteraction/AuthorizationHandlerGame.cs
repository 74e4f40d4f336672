/*
 * Handles the game socket, which keeps the base class's Subscribe wiring but leaves out its
 * effects. Authorize sends nothing, a disconnect leaves the shared state unchanged, and incoming
 * messages only have their type read. The base is always built with a SidAuthorizationType.
 */
using Assets.Scripts.Game.GameActions;
using Assets.Scripts.Game.GameActions.Deprecated;
using Assets.Scripts.Game.Interfaces;
using UnityEngine;


namespace Assets.Scripts.ClientServerInteraction
{
    public class AuthorizationHandlerGame:AuthorizationHandler
    {
   
        public AuthorizationHandlerGame(Connector connector) : base(connector, new SidAuthorizationType())
        {}

        public override void Authorize()
        {
            // dummy 
        }

        protected override void OnDisconnect(object sender)
        {
            // dummy 
        }
        protected override void OnMessageReceived(object sender, ConnectorMessage message)
        {
            string type = null;
            message.Content.GetField(ref type, "type", (s) => { type = null; });

        }
    }
}
