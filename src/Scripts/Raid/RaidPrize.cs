using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Raid
{
    /// <summary>
    /// Base of the prizes found on the raid map (scrap, credits, fleets, cards). Each prize adds
    /// itself to the map's bonus reward when performed and describes itself for the prize popup.
    /// </summary>
    public abstract class RaidPrize : BaseResponse
    {
        private string _uid;

        public string Uid
        {
            get { return _uid; }
        }

        public override IResponse Init(JSONObject json)
        {
            base.Init(json);
            json.GetField(ref _uid, TYPE_KEY_UID, s => _uid = null);
            return this;
        }

        /// <summary>
        /// Sprite id of the prize icon.
        /// </summary>
        public abstract string GetImageId();

        /// <summary>
        /// The prize's amount.
        /// </summary>
        public abstract int GetIntParam();
    }
}
