/*
 * A response that reads only its type from JSON. Performing it does nothing, so receiving this
 * message has no effect beyond parsing.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
    public class UnitEffects : BaseResponse
    {
        public override IResponse Init(JSONObject json)
        {
            json.GetField(ref _type, TYPE_KEY_TYPE, delegate(string s) { _type = null; });
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new UnitEffects();
        }

        public override void Perfom()
        {
            //empty implement
        }
    }
}
