/*
 * Reads the number of packs bought from a purchase reply and adds it to the user's booster count
 * when performed.
 */
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Log;

namespace Assets.Scripts.Game.Data
{
    public class BuyPackResponse : BaseResponse
    {
        private int _rc;
        private int _count;


        public BuyPackResponse(int rc)
        {
            _rc = rc;
        }

        public BuyPackResponse() { }

        public override IResponse Init(JSONObject json)
        {
            json.GetField(ref _rc, "rc", s => { _rc = 0; });
            // A missing count field becomes 0, which makes the addition in Perfom change nothing.
            json.GetField(ref _count, "buyed", s => { _count = 0; });
            json.GetField(ref _type, TYPE_KEY_TYPE, s => { _type = null; });
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new BuyPackResponse();
        }

        public override void Perfom()
        {
            ScLogger.I("buy pack begin", ScLogger.ModuleType.GameEvent);
            UserState userState = (UserState)Engine.SimpleSingleton<GlobalManager>.Instance.Requests["userstate"];
            userState.BoostersCount += _count;
        }
    }
}
