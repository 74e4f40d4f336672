/*
 * Reads the current shirt id from JSON and keeps the raw JSON in ResponseJson. When performed with
 * a result code of zero, it sets that shirt as current in AvailableShirts.
 */
using Assets.Scripts.DataManagers;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
    public class UpdateShirt : BaseResponse
    {
        private int _rc;
        private string _currentShirtID;

        public override IResponse Init(JSONObject json)
        {
            // The shirt id is read directly through .str, with no fallback callback like the one
            // used for the type.
            _currentShirtID = json[TYPE_CURRENT_SHIRT].str;
            json.GetField(ref _type, TYPE_KEY_TYPE, delegate(string s) { _type = null; });
            ResponseJson = json;
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new UpdateShirt();
        }

        public override void Perfom()
        {
            if (_rc == 0)
            {
                AvailableShirts.Instance.SetCurrentShirt(_currentShirtID);
            }
        }
    }
}
