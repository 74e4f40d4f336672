/*
 * Applies a fleet-count change sent by the server to the current raid map. Init reads the shift,
 * and Perfom adds it to the map's fleets. Nothing changes when no map is loaded.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Raid;

namespace Assets.Scripts.Game.Friends {
    public class UpdateRaidFleets : BaseResponse {
        private int _rc;
        private int _shift;

        public UpdateRaidFleets() {
        }

        public override Interfaces.IResponse Init(JSONObject json) {
            json.GetField(ref this._rc, "rc", s => {
                this._rc = -1;
            });
            json.GetField(ref this._type, TYPE_KEY_TYPE, s => {
                this._type = null;
            });
            json.GetField(ref this._shift, TYPE_KEY_SHIFT, s => {
                this._rc = -1;
            });
            this.InProgress = false;
            return this;
        }
        public override Interfaces.IResponse CreateInstance() {
            return new UpdateRaidFleets();
        }

        public override void Perfom() {
            RaidMap map = SimpleSingleton<RaidManager>.Instance.Map;
            if (map != null) {
                // The shift is added as is and may be negative: 5 fleets with a shift of -2 leaves
                // 3. No clamping is done here.
                map.Fleets += _shift;
                // The same map object is assigned back, so the change goes through the
                // RaidManager's Map setter.
                SimpleSingleton<RaidManager>.Instance.Map = map;
            }
        }
    }
}
