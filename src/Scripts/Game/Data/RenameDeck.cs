/*
 * Handles the result of renaming a deck. Code 0 needs no action. Any other code reloads every deck
 * from the server so the client's copy matches it again.
 */
namespace Assets.Scripts.Game.Data
{
    using Assets.Scripts.Engine;
    using Assets.Scripts.Game.Interfaces;

    public class RenameDeck : BaseResponse
    {
        private int _rc;
        private string _signature;

        public RenameDeck()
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
            return new RenameDeck();
        }

        /// <inheritdoc />
        public override void Perfom()
        {
            // Success leaves the locally shown name as it is.
            if (_rc == 0)
            {
            }
            else
            {
                UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.GetAllDecks();
            }
        }
    }
}
