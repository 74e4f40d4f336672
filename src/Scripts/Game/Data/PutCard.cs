/*
 * Handles the result of placing a card. Init reads a signature and a result code. Perfom always
 * unblocks card activity, and only a nonzero code releases hand locks, reports the signature to
 * the game manager and recomputes unit positions, in that order.
 */
namespace Assets.Scripts.Game.Data
{
    using Assets.Scripts.Game.Interfaces;

    public class PutCard : BaseResponse
    {
        private int _rc;
        private string _signature = string.Empty;

        public override IResponse Init(JSONObject json)
        {
            json.GetField(ref _signature, "signature", s => _signature = null);
            json.GetField(ref _rc, "rc", s => _rc = 0);
            json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new PutCard();
        }

        public override void Perfom()
        {
            Assets.Scripts.Engine.NoSingleton<GameManager>.Instance.BlockCardsActivity(false);
            if (_rc != 0)
            {
                Assets.Scripts.Engine.NoSingleton<GameManager>.Instance.ReleaseHandLocks();
                Assets.Scripts.Engine.NoSingleton<GameManager>.Instance.OnPutCard(_signature);
                Assets.Scripts.Engine.NoSingleton<GameManager>.Instance.CalculateUnitsPositions();
            }
        }
    }
}
