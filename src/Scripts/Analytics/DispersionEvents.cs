/*
 * Holds card id lists keyed by a signature string from the moment one is assigned until it is
 * taken back out. Assigning again under the same signature replaces the earlier list.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;

namespace Assets.Scripts.Analytics
{
    public class DispersionEvents : SimpleSingleton<DispersionEvents>
    {
        private Dictionary<string, List<string>> _cardIdsBySignature = new Dictionary<string, List<string>>();

        public void AssignCardsListToSignature(string signature, List<string> cardsId)
        {
            _cardIdsBySignature[signature] = cardsId;
        }

        public List<string> UnassignCardsListToSignature(string signature)
        {
            // A null signature returns a new empty list instead of doing a lookup; an unknown
            // non-null signature makes the dictionary indexer throw KeyNotFoundException.
            if (signature == null)
            {
                return new List<string>();
            }
            var ret = _cardIdsBySignature[signature];
            // Removing the entry means each assigned list can be taken out only once.
            _cardIdsBySignature.Remove(signature);
            return ret;
        }
    }
}
