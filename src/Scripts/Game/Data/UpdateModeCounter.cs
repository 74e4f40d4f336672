/*
 * Reads one game mode's name and counter from a server message; Perfom then hands them to the
 * available modes as a one-entry update, and does nothing when the message had no name.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
    /// <summary>
    /// A new counter (how much is left before the mode unlocks) for one game mode.
    /// </summary>
    public class UpdateModeCounter : BaseResponse
    {
        private string _mode;
        private int _counter;

        public override IResponse Init(JSONObject json)
        {
            base.Init(json);
            json.GetField(ref _mode, TYPE_KEY_NAME, s => _mode = null);
            // A missing counter field is read as 0.
            json.GetField(ref _counter, TYPE_KEY_COUNTER, s => _counter = 0);
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new UpdateModeCounter();
        }

        public override void Perfom()
        {
            if (_mode != null)
            {
                SimpleSingleton<AvailableModes>.Instance.UpdateCounters(new Dictionary<string, int> { { _mode, _counter } });
            }
        }
    }
}
