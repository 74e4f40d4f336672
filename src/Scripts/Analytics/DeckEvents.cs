/*
 * Reports a deck edit as one analytics event that compares the deck before and after editing.
 * StartEditing copies the starting cards, modules, name, faction, commander and cost and rarity
 * figures into the "before" fields; EndEditing copies the same data into the "after" fields. It
 * then computes added and removed cards and modules with Diff and passes everything, along with
 * rank, stars and Elo from the cached user state, to ConcreteAnalyticsEvents.DeckSaved. The two
 * calls share state through the singleton's fields, so StartEditing must come first, and a second
 * StartEditing before EndEditing overwrites the first snapshot.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;

namespace Assets.Scripts.Analytics
{
    public class DeckEvents : SimpleSingleton<DeckEvents>
    {
        /// <summary>
        /// Set by StartEditing and cleared by EndEditing, so each start yields at most one
        /// DeckSaved report.
        /// </summary>
        private bool _started;
        private bool _isNew;

        private string[] _deckBefore;
        private string[] _moduleBefore;
        private int _deckSizeBefore;
        private string _deckNameBefore;
        private string _factionBefore;
        private string _commanderBefore;
        private float _averageSupplyCostBefore;
        private float _averageRarityBefore;
        private int _totalScrapCostBefore;

        private string[] _deckAfter;
        private string[] _moduleAfter;
        private int _deckSizeAfter;
        private string _deckNameAfter;
        private string _factionAfter;
        private string _commanderAfter;
        private float _averageSupplyCostAfter;
        private float _averageRarityAfter;
        private float _moduleAverageRarityAfter;
        private float _moduleAverageRarityBefore;
        private int _totalScrapCostAfter;


        string[] _deckAdded;
        string[] _deckRemoved;
        string[] _moduleAdded;
        string[] _moduleRemoved;

        /// <summary>
        /// For an edited deck the before fields mirror the deck as it is now; for a new deck they
        /// describe an empty deck.
        /// </summary>
        public void StartEditing(Deck deck,bool isNew)
        {
            _started = true;
            _isNew = isNew;

            // A new deck counts as starting with no cards, no name, faction or commander and zero
            // averages, but its modules are still taken from the deck, so only card changes count
            // as additions.
            if (isNew)
            {
                _deckBefore = new string[0];
                _deckSizeBefore = 0;
                _moduleBefore = deck.ModulesIdList.ToArray();;
                if(_moduleBefore == null)
                    _moduleBefore = new string[0];
                _deckNameBefore = null;
                _factionBefore = null;
                _commanderBefore = null;
                _averageSupplyCostBefore = 0;
                _averageRarityBefore = 0;
                _totalScrapCostBefore = 0;
                _moduleAverageRarityBefore = 0;
            }
            else
            {
                _deckBefore = deck.CardsIdList.ToArray();
                _moduleBefore = deck.ModulesIdList.ToArray();
                if (_moduleBefore == null)
                    _moduleBefore = new string[0];
                _deckSizeBefore = _deckBefore.Length;
                _deckNameBefore = deck.Name;
                _factionBefore = deck.Hero.Faction;
                _commanderBefore = deck.Hero.StringId;
                _averageSupplyCostBefore = deck.AverageSupplyCost;
                _averageRarityBefore = deck.AverageRarity;
                _moduleAverageRarityBefore = deck.AverageModuleRarity;
                _totalScrapCostBefore = deck.TotalScrapCost;
            }
        }

        /// <summary>
        /// Returns every id that occurs more often in after than in before, repeated once per extra
        /// copy. Despite their names, countAfter counts the before array and countBefore counts the
        /// after array. Example: before [A, A, B], after [A, B, B, C] gives A 2 and B 1 against A
        /// 1, B 2 and C 1, so the result is [B, C]. The order follows dictionary enumeration.
        /// </summary>
        string[] Diff(string[] before,string[] after)
        {
            var countAfter = new Dictionary<string, int>();

            foreach (var cardId in before)
            {
                if (countAfter.ContainsKey(cardId))
                    countAfter[cardId] = countAfter[cardId] + 1;
                else
                    countAfter[cardId] = 1;
            }

            var countBefore = new Dictionary<string, int>();

            foreach (var cardId in after)
            {
                if (countBefore.ContainsKey(cardId))
                    countBefore[cardId] = countBefore[cardId] + 1;
                else
                    countBefore[cardId] = 1;
            }

            var removed = new List<string>();


            foreach (var kv in countBefore)
            {
                var beforeCount = 0;
                if (countAfter.ContainsKey(kv.Key))
                    beforeCount = countAfter[kv.Key];

                // A zero or negative surplus adds nothing, so ids that only shrank or vanished
                // never appear here; removals come from calling Diff with the arguments swapped.
                for (int i = 0; i < kv.Value - beforeCount; i++)
                    removed.Add(kv.Key);
            }

            return removed.ToArray();
        }

        public void EndEditing(Deck deck)
        {
            // Without a preceding StartEditing the before fields would be stale or null, so
            // nothing is reported.
            if(!_started)
                return;

            _started = false;

            _deckAfter = deck.CardsIdList.ToArray();
            _moduleAfter = deck.ModulesIdList.ToArray();
            _deckSizeAfter = _deckAfter.Length;
            _deckNameAfter = deck.Name;
            _factionAfter = deck.Hero.Faction;
            _commanderAfter = deck.Hero.StringId;
            _averageSupplyCostAfter = deck.AverageSupplyCost;
            _averageRarityAfter = deck.AverageRarity;
            _moduleAverageRarityAfter = deck.AverageModuleRarity;
            _totalScrapCostAfter = deck.TotalScrapCost;

            // Argument order picks the direction: (before, after) gives additions and (after,
            // before) gives removals; before [A, A] and after [A] give added [] and removed [A].
            _deckAdded = Diff(_deckBefore, _deckAfter);
            _deckRemoved = Diff(_deckAfter, _deckBefore);
            _moduleAdded = Diff(_moduleBefore, _moduleAfter);
            _moduleRemoved = Diff(_moduleAfter, _moduleBefore);

            // Rank, stars and Elo come from the cached "userstate" request as it stands at save
            // time.
            var userState = (UserState)GlobalManager.Instance.Requests["userstate"];

            ConcreteAnalyticsEvents.DeckSaved(_isNew, _deckBefore, _deckSizeBefore, _deckNameBefore, _factionBefore, _commanderBefore, _averageSupplyCostBefore,
                _averageRarityBefore, _totalScrapCostBefore, _deckAfter, _deckSizeAfter, _deckNameAfter, _factionAfter, _commanderAfter, _averageSupplyCostAfter,
                _averageRarityAfter, _totalScrapCostAfter, _deckAdded, _deckRemoved,
                userState.Rank, userState.Stars, userState.Elo, _moduleBefore, _moduleAfter, _moduleAverageRarityAfter, _moduleAverageRarityBefore, _moduleAdded,
                _moduleRemoved);
        }
    }
}
