/*
 * Reads a player index and a charge shift from JSON and, when performed, passes the whole action
 * to the game manager's psy-charge handler.
 */
namespace Assets.Scripts.Game.Data
{
    using Assets.Scripts.Game.Interfaces;

    public class PsyChargeShiftAction : GameAction
    {
        private int _index;

        private int _shift;

        public int Index
        {
            get { return _index; }
            set { _index = value; }
        }

        public override IResponse Init(JSONObject json)
        {
            base.Init(json);

            // The fallback lambdas reset a field to 0 through the Index property or the backing
            // field, so either path leaves a default index.
            json.GetField(ref _index, TYPE_KEY_INDEX, (s) => { Index = 0; });
            json.GetField(ref _shift, TYPE_KEY_SHIFT, (s) => { _shift = 0; });
            json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new PsyChargeShiftAction();
        }

        public override void Perfom()
        {
            Assets.Scripts.Engine.NoSingleton<GameManager>.Instance.OnPsyCharge(this);
        }

        public override string GetDescription()
        {
            // The text reads like "<player>'s charge shift: 3", with the player label coming from
            // GetPlayerDescription.
            return GetPlayerDescription(Index) + "'s charge shift: " + _shift;
        }
    }
}
