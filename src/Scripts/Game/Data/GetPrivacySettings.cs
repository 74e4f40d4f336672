/*
 * Reads a show-hand index from the message and loads it into the privacy settings singleton when
 * performed.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
    public class GetPrivacySettings : BaseResponse
    {
        public GetPrivacySettings(){}

        private int _showHandIndex;

        public override IResponse Init(JSONObject json)
        {
            base.Init(json);

            // The fallback does nothing, so a missing key leaves the index at its prior value,
            // which is zero on a new instance.
            json.GetField(ref _showHandIndex, SHOW_HAND_INDEX, s => { });
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new GetPrivacySettings();
        }

        public override void Perfom()
        {
            PrivacySettings.Instance.LoadWithSettings(_showHandIndex);
        }
    }
}
