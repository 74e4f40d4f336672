/*
 * Holds the player's decks, built from the response's decks field by the request registered under
 * TYPE_KEY_DECKS. InProgress is true from construction until Init finishes. UpdateDeck and
 * RemoveDeck change the list in place and then call Perfom. Perfom refreshes the deck scroll and
 * the deck manager panel, but only if they exist. UnlockedDecks keeps only decks whose hero
 * faction AvailableFactions reports as unlocked.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Log;
using Assets.Scripts.UI.SceneContollers.DeckBuilder;
using Assets.Scripts.UI.SceneContollers.Common;

namespace Assets.Scripts.Game.Data
{
    public class AvailableDecks : BaseResponse
    {
        private DeckList _deckList;
        private bool _loaded;

        public AvailableDecks()
        {
            _deckList = new DeckList();
            InProgress = true;
        }

        public List<Deck> AllDecks
        {
            get { return _deckList.DecksList; }
        }

        public List<Deck> UnlockedDecks
        {
            get
            {
                // Builds a new filtered list on every access, so GetAnyDeck filters twice.
                return _deckList.DecksList.FindAll(d => SimpleSingleton<AvailableFactions>.Instance.IsUnlocked(d.Hero.Faction));
            }
        }

        public bool Loaded
        {
            get { return _loaded; }
            set { _loaded = value; }
        }

        public int Count()
        {
            List<Deck> decks = AllDecks;

            // Basic decks are left out of the count.
            decks = decks.FindAll(d => d.Basic == false);

            return decks.Count;
        }

        public override IResponse Init(JSONObject json)
        {
            _loaded = true;
            JSONObject jsonDecks = json[TYPE_KEY_DECKS];

            _deckList = (DeckList) GlobalManager.Instance.Requests[TYPE_KEY_DECKS].Create(jsonDecks, false);

            json.GetField(ref _type, TYPE_KEY_TYPE, (s) => { _type = null; });
            InProgress = false;
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new AvailableDecks();
        }

        public override void Perfom()
        {
            if (DecksScroll.HasInstance())
            {
                DecksScroll.Instance.LoadDecks();
            }

            if (DeckManager.HasInstance())
            {
                DeckManager.Instance.UpdateDecksPanel();
            }
        }

        public Deck GetRandomDeck()
        {
            // Despite the name, this always returns the first deck in the list.
            if (_deckList.DecksList.Count > 0)
            {
                return _deckList.DecksList[0];
            }

            return null;
        }

        public bool IsDeckExist(Deck deck)
        {
            return AllDecks.Any(d => d.Id == deck.Id);
        }

        public void UpdateDeck(Deck deckToUpdate)
        {
            bool isAddToTheList = true;
            // Every entry with a matching Id is replaced. The deck is appended only when no entry
            // matches.
            for (int i = 0; i < AllDecks.Count; i++)
            {
                if (AllDecks[i].Id == deckToUpdate.Id)
                {
                    AllDecks[i] = deckToUpdate;
                    isAddToTheList = false;
                }
            }

            if (isAddToTheList)
            {
                AllDecks.Add(deckToUpdate);
            }
            Perfom();
        }

        public void RemoveDeck(Deck deckToRemove)
        {
            // If no deck has this Id, Find returns null and Remove(null) removes nothing, yet the
            // panels are still refreshed.
            AllDecks.Remove(AllDecks.Find(deck => deck.Id == deckToRemove.Id));

            Perfom();
        }

        public Deck GetDeckById(string id)
        {
            return AllDecks.Find(d => d.Id == id);
        }

        public Deck GetAnyDeck()
        {
            if (UnlockedDecks.Count > 0)
            {
                return UnlockedDecks.First();
            }

            // First throws InvalidOperationException when there are no decks at all.
            return AllDecks.First();
        }

        public string GetNextDeckName(string nameCandidate)
        {
            // A number is always appended, so the bare candidate is never returned. For example,
            // "Deck" with "Deck 1" and "Deck 2" taken gives "Deck 3".
            int n = 1;
            while (true)
            {
                string nextCandidate = nameCandidate + " " + n;
                if (AllDecks.All(deck => deck.Name != nextCandidate))
                {
                    return nextCandidate;
                }

                n++;
            }
        }
    }
}
