using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
    /// <summary>
    /// The server took the player out of the ranked or casual queue. The search ends; from the game
    /// scene the game connection is closed and mode selection is loaded.
    /// </summary>
    public class NormalGameRemoveFromQueue : BaseResponse
    {
        private int _rc;

        public override IResponse Init(JSONObject json)
        {
            json.GetField(ref _rc, "rc", s => _rc = -1);
            json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);
            InProgress = false;
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new NormalGameRemoveFromQueue();
        }

        public override void Perfom()
        {
            UnitySingleton<MainMenuManager>.Instance.SetLookingForGameStatus(false, true, false);
        }
    }
}
