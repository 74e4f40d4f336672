/*
 * Disenchants and crafts cards on the client side. Each operation registers a new GUID signature
 * with its card ids and sends the request through the main menu connection handler. It changes the
 * local scrap budget at once, then edits the collection counts and raises UserCollectionUpdated.
 * The replies carrying that signature, handled in DisenchantResponses, later overwrite scrap or
 * trigger a resync.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Engine;
using Assets.Scripts.Events;
using Assets.Scripts.Game.Data;
using UnityEngine;

namespace Assets.Scripts.Game.DeckBuilder
{
    public class DispersionUtils
    {
        private IEventsManager   _eventsManager;

        public DispersionUtils(IEventsManager eventsManager)
        {
            _eventsManager = eventsManager;
        }

        /// <summary>
        /// Sums the scrap for every copy above MaxCount across cards and hero skills. Count 5, max
        /// 2 and cost 20 give (5-2)*20 = 60; count 1 and max 2 give Max(-1,0)*cost = 0.
        /// </summary>
        public int GetTotalDisperseValue()
        {
            var outerCollection = ((AvailableCards) SimpleSingleton<GlobalManager>.Instance.Requests["out.availablecards"]).CardsList.Cast<ICard>().ToList();
            outerCollection.AddRange(((AvailableHeroSkills)SimpleSingleton<GlobalManager>.Instance.Requests["out.availableheroskills"]).HeroSkills.Cast<ICard>());
            return outerCollection.Select(card => new { card, count = card.CountInUserCollection })
                .Select(a => new { a, maxCount = a.card.MaxCount })
                .Sum(a => Mathf.Max(a.a.count - a.maxCount, 0)*a.a.card.DisenchantCost);
        }
        /// <summary>
        /// Disperses every surplus copy in one server call. The list is registered under the
        /// signature while still empty and filled by the loop below.
        /// </summary>
        public void DisperseAll()
        {
            var uuid = Guid.NewGuid().ToString();
            List<String> listToDisperse = new List<string>();
            SimpleSingleton<Analytics.DispersionEvents>.Instance.AssignCardsListToSignature(uuid, listToDisperse);

            UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.AutoDisenchant(uuid);
            var state = (UserState) SimpleSingleton<GlobalManager>.Instance.Requests["userstate"];
            // The total is computed here, before the loop below edits CountInCollection.
            state.SetMoneyBudget("scrap", state.GetMoneyBudget("scrap") + GetTotalDisperseValue());

            var outerCollection = ((AvailableCards)SimpleSingleton<GlobalManager>.Instance.Requests["out.availablecards"]).CardsList.Cast<ICard>().ToList();
            outerCollection.AddRange(((AvailableHeroSkills)SimpleSingleton<GlobalManager>.Instance.Requests["out.availableheroskills"]).HeroSkills.Cast<ICard>());
            
            foreach (var card in outerCollection)
            {
                int count = card.CountInUserCollection;
                int max = card.MaxCount;
                int diff = Mathf.Max(count - max, 0);

                // Adds the id once per surplus copy, so 3 extra copies put it in the list 3 times.
                for(int i = 0;i < diff;++i)
                    listToDisperse.Add(card.StringId);

                var dict = card.CollectionInfo.CountInCollection;
                // Subtracts the same surplus; with diff 0 the entry is written back unchanged.
                dict[card.StringId] = dict[card.StringId] - diff;
            }

            _eventsManager.Notify(EventTypes.UserCollectionUpdated);
        }

        /// <summary>
        /// Disenchants one copy: the signature holds only this id and the request count is 1.
        /// DisenchantCost is credited before fx plays. The count drops by one and listeners are
        /// notified only after the fx coroutine finishes.
        /// </summary>
        public IEnumerator DisperseCoroutine(ICard card, Func<ICard, IEnumerator> fx)
        {
            Guid guid = Guid.NewGuid();
            string uuid = guid.ToString();
            SimpleSingleton<Analytics.DispersionEvents>.Instance.AssignCardsListToSignature(uuid, new List<string> { card.StringId });

            UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.DisenchantCard(card.StringId, uuid, 1);

            var state = (UserState) SimpleSingleton<GlobalManager>.Instance.Requests["userstate"];
            state.SetMoneyBudget("scrap", state.GetMoneyBudget("scrap") + card.DisenchantCost);

            yield return fx.Invoke(card);

            var collectionInfo = card.CollectionInfo;
            var dict = collectionInfo.CountInCollection;
            var tmp = dict[card.StringId];
            dict[card.StringId] = tmp - 1;

            _eventsManager.Notify(EventTypes.UserCollectionUpdated);
        }

        /// <summary>
        /// Crafting counterpart of DisperseCoroutine: CreateCost is debited up front, and the count
        /// rises by one once fx completes.
        /// </summary>
        public IEnumerator CreateCoroutine(ICard card, Func<ICard, IEnumerator> fx)
        {
            Guid guid = Guid.NewGuid();
            string uuid = guid.ToString();
            SimpleSingleton<Analytics.DispersionEvents>.Instance.AssignCardsListToSignature(uuid, new List<string> { card.StringId });

            UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.CreateCard(card.StringId, uuid, 1);

            var state = (UserState) SimpleSingleton<GlobalManager>.Instance.Requests["userstate"];
            state.SetMoneyBudget("scrap", state.GetMoneyBudget("scrap") - card.CreateCost);

            yield return fx.Invoke(card);
         
            var collectionInfo = card.CollectionInfo;
            var dict = collectionInfo.CountInCollection;
            var tmp = dict[card.StringId];
            dict[card.StringId] = tmp + 1;

            _eventsManager.Notify(EventTypes.UserCollectionUpdated);
        }
    }
}
