/*
 * Holds the counts of owned card copies, as parsed from the server, and looks them up by unique
 * string id. Init rebuilds the count dictionary from the keys of the cards object. Perfom then
 * copies it into InitialCountInCollection and raises the collection-updated event. Until Perfom
 * has run at least once, the snapshot is null.
 */
using System.Collections.Generic;
using Assets.Scripts.Events;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
    /// <summary>
    /// The player's card collection: owned copies keyed by the card's unique string id. Stays in
    /// progress until the server's list is parsed; Perfom keeps a snapshot of what the server sent.
    /// </summary>
    public class PlayerCards : BaseResponse, IPlayerCardCollectionInfo
    {
        private readonly Dictionary<string, int> _countInCollection = new Dictionary<string, int>();
        /// <summary>
        /// A separate dictionary, so later edits to the live counts do not reach it.
        /// </summary>
        private Dictionary<string, int> _initialCountInCollection;

        public PlayerCards()
        {
            InProgress = true;
        }

        public Dictionary<string, int> CountInCollection
        {
            get { return _countInCollection; }
        }

        public Dictionary<string, int> InitialCountInCollection
        {
            get { return _initialCountInCollection; }
            set { _initialCountInCollection = value; }
        }

        public int CardsCount(string stringId)
        {
            int count;
            // A null id and an id not in the collection both count as 0.
            return stringId != null && _countInCollection.TryGetValue(stringId, out count) ? count : 0;
        }

        public override IResponse Init(JSONObject json)
        {
            base.Init(json);
            _countInCollection.Clear();
            JSONObject cards = json[TYPE_KEY_CARDS];
            if (cards != null && cards.keys != null)
            {
                foreach (string key in cards.keys)
                {
                    // Non-integer numbers are truncated, for example 2.7 becomes 2.
                    _countInCollection[key] = (int)cards[key].n;
                }
            }
            InProgress = false;
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new PlayerCards();
        }

        public override void Perfom()
        {
            // A new dictionary is built, so the snapshot keeps these counts even when the live
            // ones change later.
            InitialCountInCollection = new Dictionary<string, int>(_countInCollection);
            EventsManager.Notify(EventTypes.UserCollectionUpdated);
        }
    }
}
