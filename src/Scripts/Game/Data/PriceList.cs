/*
 * Builds a price table from every numeric top-level field of the reply and answers lookups by
 * name.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
    /// <summary>
    /// Prices of the server's priced actions, keyed by name (for example "raid"). Unknown names
    /// cost 0.
    /// </summary>
    public class PriceList : BaseResponse
    {
        private readonly Dictionary<string, int> _prices = new Dictionary<string, int>();

        public int GetPrice(string name)
        {
            int price;
            return name != null && _prices.TryGetValue(name, out price) ? price : 0;
        }

        public override IResponse Init(JSONObject json)
        {
            base.Init(json);
            // Cleared first, so prices dropped from a newer reply no longer apply.
            _prices.Clear();
            if (json.keys != null)
            {
                foreach (string key in json.keys)
                {
                    // The type and rc fields are never prices, and non-numeric fields are skipped
                    // as well.
                    if (key == TYPE_KEY_TYPE || key == "rc" || !json[key].IsNumber)
                    {
                        continue;
                    }
                    // Fractional prices are truncated, for example 12.9 becomes 12.
                    _prices[key] = (int)json[key].n;
                }
            }
            InProgress = false;
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new PriceList();
        }

        public override void Perfom()
        {
        }
    }
}
