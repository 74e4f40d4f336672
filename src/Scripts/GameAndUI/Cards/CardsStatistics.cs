/*
 * Counts, over a catalogue of cards or modules, the distinct items owned, the copies held and the
 * distinct owned items per quality. These counts are written into parameters under keys prefixed
 * cards or modules. Both public methods only widen their list to ICard before calling Calculate.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Data;

namespace Assets.Scripts.GameAndUI.Cards
{
    /// <summary>
    /// Collection figures for the analytics session-end event: how many distinct cards (or modules)
    /// the player owns out of the catalogue, how many copies, and the distinct count per quality.
    /// </summary>
    public class CardsStatistics
    {
        public void CalculateCards(Dictionary<string, int> countInCollection, List<CompressedCard> catalogue, Dictionary<string, object> parameters)
        {
            List<ICard> cards = new List<ICard>();
            foreach (CompressedCard card in catalogue)
            {
                cards.Add(card);
            }
            Calculate("cards", countInCollection, cards, parameters);
        }

        public void CalculateModules(Dictionary<string, int> countInCollection, List<HeroSkill> catalogue, Dictionary<string, object> parameters)
        {
            List<ICard> modules = new List<ICard>();
            foreach (HeroSkill module in catalogue)
            {
                modules.Add(module);
            }
            Calculate("modules", countInCollection, modules, parameters);
        }

        private static void Calculate(string prefix, Dictionary<string, int> countInCollection, List<ICard> catalogue, Dictionary<string, object> parameters)
        {
            int owned = 0;
            int copies = 0;
            Dictionary<string, int> ownedByQuality = new Dictionary<string, int>();
            foreach (ICard card in catalogue)
            {
                // Qualities are grouped in lower case, with missing ones under unknown, so Epic
                // and epic share the key cards_owned_epic.
                string quality = string.IsNullOrEmpty(card.Quality) ? "unknown" : card.Quality.ToLower();
                if (!ownedByQuality.ContainsKey(quality))
                {
                    // Each quality in the catalogue first gets a zero entry, so a quality with
                    // nothing owned is still reported as 0.
                    ownedByQuality[quality] = 0;
                }
                int count;
                // An item counts only if its string id is in the collection with a count above
                // zero. For example, counts 2 and 0 for two items give owned 1 and copies 2.
                if (card.StringId == null || countInCollection == null || !countInCollection.TryGetValue(card.StringId, out count) || count <= 0)
                {
                    continue;
                }
                owned++;
                copies += count;
                ownedByQuality[quality]++;
            }
            // Existing keys are overwritten. The total is the full catalogue size, including items
            // without an id.
            parameters[prefix + "_total"] = catalogue.Count;
            parameters[prefix + "_owned"] = owned;
            parameters[prefix + "_copies"] = copies;
            foreach (KeyValuePair<string, int> pair in ownedByQuality)
            {
                parameters[prefix + "_owned_" + pair.Key] = pair.Value;
            }
        }
    }
}
