/*
 * Handles the server's stop-raid reply. Init reads rc and type, and Perfom marks the current raid
 * Finished without looking at rc.
 */
using Assets.Scripts.Game.Data;
using Assets.Scripts.Raid;

namespace Assets.Scripts.Game.Friends {
    public class StopRaidResponse : BaseResponse {
        private int _rc;

        public StopRaidResponse() {
        }

        public override Interfaces.IResponse Init(JSONObject json) {
            json.GetField(ref this._rc, "rc", s => {
                this._rc = -1;
            });
            json.GetField(ref this._type, TYPE_KEY_TYPE, s => {
                this._type = null;
            });
            this.InProgress = false;
            return this;
        }
        public override Interfaces.IResponse CreateInstance() {
            return new StopRaidResponse();
        }

        public override void Perfom() {
            // The guard keeps a raid that never started at NotStarted instead of turning it into
            // Finished.
            if (Engine.SimpleSingleton<RaidManager>.Instance.CurrentState != RaidState.NotStarted) {
                Engine.SimpleSingleton<RaidManager>.Instance.CurrentState = RaidState.Finished;
            }
        }
    }
}
