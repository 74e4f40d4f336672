/*
 * Handles the result of deleting a deck. Init reads the result code and type. On code 0, Perfom
 * moves an existing deck scroll to the previous deck. On any other code, it asks the server for
 * all decks again.
 */
namespace Assets.Scripts.Game.Data
{
    using Assets.Scripts.Engine;
    using Assets.Scripts.Game.Interfaces;
    using Assets.Scripts.UI.SceneContollers.Common;

    public class RemoveDeck : BaseResponse
    {
        private int _rc;
        private string _signature;

        public RemoveDeck()
        {
        }

        /// <inheritdoc />
        public override IResponse Init(JSONObject json)
        {
            json.GetField(ref _rc, "rc", s => _rc = 0);
            json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);
            return this;
        }

        /// <inheritdoc />
        public override IResponse CreateInstance()
        {
            return new RemoveDeck();
        }

        /// <inheritdoc />
        public override void Perfom()
        {
            if (_rc == 0)
            {
                // The scroll exists only while its screen is alive, so without this check no
                // instance would be available to move.
                if (NoSingleton<DecksScroll>.HasInstance())
                {
                    NoSingleton<DecksScroll>.Instance.GoToPreviousDeck();
                }
            }
            else
            {
                // A nonzero code means the deletion was not confirmed, so the full deck list is
                // reloaded to resync the client.
                UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.GetAllDecks();
            }
        }
    }
}
