/*
 * Builds a list of available faction names from a JSON array of faction entries. When performed,
 * it hands the whole list to the shared AvailableFactions through UpdateAvailableFactions.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
    public class UnlockedFactions : BaseResponse
    {
        /// <summary>
        /// Init appends without clearing, so each extra Init call on one instance adds to the list.
        /// </summary>
        private List<string> _availableFactions = new List<string>();

        public override IResponse Init(JSONObject json)
        {
            var factionsJSON = json[TYPE_KEY_FACTIONS];
            // Casting to object compares the reference itself, bypassing any == overload
            // JSONObject may define; a non-array value is ignored and leaves the list empty.
            if ((object)factionsJSON != null)
            {
                if (factionsJSON.IsArray)
                {
                    for (var i = 0; i < factionsJSON.Count; ++i)
                    {
                        var available = false;
                        factionsJSON[i].GetField(ref available, TYPE_KEY_AVAILABLE, x => available = false);
                        // An entry is added only when its available flag is true and it has a
                        // name; for example, [{name:"a",available:true},{name:"b"}] yields just
                        // ["a"].
                        if (available)
                        {
                            string faction = null;
                            factionsJSON[i].GetField(ref faction, TYPE_KEY_NAME, x => faction = null);
                            if (faction != null)
                            {
                                _availableFactions.Add(faction);
                            }
                        }
                    }
                }
            }
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new UnlockedFactions();
        }

        public override void Perfom()
        {
            SimpleSingleton<AvailableFactions>.Instance.UpdateAvailableFactions(_availableFactions);
        }
    }
}
