/*
 * Applies a changed raid system sent by the server. Init parses the nested system object into a
 * RaidSystem. Perfom merges it into the current map, recomputes which systems count as captured,
 * and assigns the map back through the RaidManager's setter. All of this is skipped when no map is
 * loaded.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Raid;

namespace Assets.Scripts.Game.Friends {
    public class UpdateRaidSystem : BaseResponse {
        private int _rc;
        private RaidSystem _system;

        public UpdateRaidSystem() {
        }

        public override Interfaces.IResponse Init(JSONObject json) {
            json.GetField(ref this._rc, "rc", s => {
                this._rc = -1;
            });
            json.GetField(ref this._type, TYPE_KEY_TYPE, s => {
                this._type = null;
            });
            JSONObject jsonNextArray = json[TYPE_KEY_SYSTEM];
            // The RaidSystem is built directly, not through the GlobalManager registry.
            this._system = new RaidSystem().Init(jsonNextArray) as RaidSystem;
            this.InProgress = false;
            return this;
        }
        public override Interfaces.IResponse CreateInstance() {
            return new UpdateRaidSystem();
        }

        public override void Perfom() {
            RaidMap map = SimpleSingleton<RaidManager>.Instance.Map;
            if (map != null) {
                map.UpdateSystem(_system);
                // The captured states are recomputed after the system is merged, so they reflect
                // the new data.
                map.UpdateSystemsCapturedState();
                SimpleSingleton<RaidManager>.Instance.Map = map;
            }
        }
    }
}
