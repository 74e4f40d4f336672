/*
 * Response type that only reads its type string from JSON and does nothing when performed.
 */
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
    public class WeaponBuff: BaseResponse
    {
        public WeaponBuff()
        {
        }

        public override IResponse Init(JSONObject json)
        {
            json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);

            return this;
        }

        public override IResponse CreateInstance()
        {
            return new WeaponBuff();
        }

        public override void Perfom()
        {
        }
    }
}
