/*
 * Parses a server JSON list of game modes and passes it to the shared AvailableModes store. Init
 * fills two collections: mode names flagged available, and a counter for each name. Perfom later
 * pushes both collections, so Init must run first on the instance that CreateInstance returns.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;
using System.Collections.Generic;

namespace Assets.Scripts.Game.Data
{
    public class ModesList : BaseResponse
    {
        private List<string> _availableModes = new List<string>();
        private Dictionary<string, int> _modesCounters = new Dictionary<string, int>();

        public override IResponse Init(JSONObject json)
        {
            var modes = json[TYPE_KEY_MODES];
            if (modes != null && modes.IsArray)
            {
                // Missing fields fall back to false, 0 and null. Entries with no name are dropped
                // entirely.
                for (int i = 0; i < modes.Count; i++)
                {
                    var available = false;
                    modes[i].GetField(ref available, TYPE_KEY_AVAILABLE, x => available = false);
                    var counter = 0;
                    modes[i].GetField(ref counter, TYPE_KEY_COUNTER, x => counter = 0);
                    string mode = null;
                    modes[i].GetField(ref mode, TYPE_KEY_NAME, x => mode = null);
                    
                    if (mode != null)
                    {
                        // If a name repeats, the last counter seen wins. An available name,
                        // however, is added to the list once for each available entry.
                        _modesCounters[mode] = counter;
                    }

                    if (available && mode != null)
                    {
                        _availableModes.Add(mode);
                    }
                }
            }
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new ModesList();
        }

        public override void Perfom()
        {
            SimpleSingleton<AvailableModes>.Instance.UpdateAvailableModes(_availableModes);
            SimpleSingleton<AvailableModes>.Instance.UpdateCounters(_modesCounters);
        }
    }
}
