/*
 * Holds the card catalog from a server response, offers lookup and random picks from it, and
 * tracks which card ids count as newly gained. Init builds the catalog from the cards field and
 * marks the object loaded, and the constructor stores the most recently built object in the static
 * instance. AddCardToCollection and AddOneCard raise the owned counts kept by the "out.mycards"
 * request, or by "out.myheroskills" for hero skills. They call AddNewCard only while the owned
 * count is below the item's MaxCount. AddNewCard and RemoveNewCard keep the new-id list and the
 * per-faction counts in step.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Log;
using UnityEngine;

namespace Assets.Scripts.Game.Data
{
    public class AvailableCards : BaseResponse
    {
        private CompressedCardsList _cardsList;
        private bool _isLoaded;
        /// <summary>
        /// Set by every constructor call, including those made through CreateInstance, so it refers
        /// to the last object created.
        /// </summary>
        private static AvailableCards _instance;
        /// <summary>
        /// Can hold the same id more than once, and each entry matches one increment in
        /// _newCardsFactionCount.
        /// </summary>
        private List<string> _newCardsList = new List<string>();
        /// <summary>
        /// Keys are lowercased faction names, or the empty string when an id matches neither a card
        /// nor a hero skill.
        /// </summary>
        private Dictionary<string, int> _newCardsFactionCount = new Dictionary<string, int>();

        public AvailableCards()
        {
            _instance = this;
        }

        public static AvailableCards Instance
        {
            get { return _instance; }
        }

        public CompressedCardsList InternalCardsList
        {
            get { return _cardsList; }
        }

        /// <summary>
        /// Reads through _cardsList, so it can only be used after Init has assigned the catalog.
        /// </summary>
        public List<CompressedCard> CardsList
        {
            get { return _cardsList.List; }
        }

        public CompressedCard GetRandomCard()
        {
            if (CardsList != null && CardsList.Count > 0)
            {
                // Unity's integer Range excludes the upper bound, so the index runs from 0 to
                // Count - 1.
                var random = UnityEngine.Random.Range(0, CardsList.Count);
                return CardsList[random];
            }

            return null;
        }

        public CompressedCard GetRandomCardWithFilters(int manaCost, params string[] acceptedRarities)
        {
            if (CardsList != null && CardsList.Count > 0)
            {
                List<CompressedCard> availableCards =
                    CardsList.FindAll(c => c.ManaCost == manaCost && acceptedRarities.Contains(c.Quality));
                // When nothing matches both the mana cost and a listed rarity, any card is
                // returned instead. With no rarities passed, nothing can match, so the result is
                // always a fully random card.
                if (availableCards.Count == 0)
                {
                    return GetRandomCard();
                }
                else
                {
                    int random = Random.Range(0, availableCards.Count);
                    return availableCards[random];
                }
            }

            return null;
        }

        public bool IsLoaded
        {
            get { return _isLoaded; }
        }

        public CompressedCard FindCardById(string uid)
        {
            if (_cardsList != null)
            {
                // Unknown ids give null rather than throwing.
                if (_cardsList.Dictionary != null && _cardsList.Dictionary.ContainsKey(uid))
                {
                    return _cardsList.Dictionary[uid];
                }
            }

            return null;
        }

        public override IResponse Init(JSONObject json)
        {
            _isLoaded = true;
            var jsonCards = json[TYPE_KEY_CARDS];

            // Replaces the whole catalog, so counts set earlier through AddCard are lost.
            _cardsList = (CompressedCardsList) new CompressedCardsList().Init(jsonCards);

            // The callback clears _type when the response carries no type field.
            json.GetField(ref _type, TYPE_KEY_TYPE, (s) => { _type = null; });
            ResponseJson = json;

            return this;
        }

        public override IResponse CreateInstance()
        {
            return new AvailableCards();
        }

        public override void Perfom()
        {
        }

        public void SortByMana()
        {
            _cardsList.SortByMana();
        }

        public void AddCard(string uid)
        {
            // Changes only the first catalog entry with this id, and touches the catalog's own
            // count rather than the "out.mycards" dictionary.
            foreach (CompressedCard card in CardsList)
            {
                if (card.StringId == uid)
                {
                    card.CountInUserCollection += 1;
                    break;
                }
            }
        }

        public void AddCardToCollection(string uid)
        {
            // The dictionary is owned by the registered "out.mycards" request and is changed in
            // place here.
            Dictionary<string, int> dict = ((PlayerCards) GlobalManager.Instance.Requests["out.mycards"])
                .CountInCollection;
            if (dict.ContainsKey(uid))
            {
                CompressedCard card = FindCardById(uid);

                // The count always goes up, but the card is marked new only while it is below
                // MaxCount. For example, with MaxCount 2 and 2 owned, the count becomes 3 and no
                // new mark is added.
                if (dict[uid] < card.MaxCount)
                {
                    AddNewCard(uid);
                }

                dict[uid] += 1;
            }
            else
            {
                dict.Add(uid, 1);
                AddNewCard(uid);
            }
        }

        public void AddOneCard(string cardId)
        {
            Dictionary<string, int> dict = ((PlayerCards) GlobalManager.Instance.Requests["out.mycards"])
                .CountInCollection;

            // A catalog card takes precedence over a hero skill with the same id, and an id that
            // matches neither is ignored.
            HeroSkill skill = AvailableHeroSkills.Instance.FindSkillById(cardId);
            CompressedCard card = Instance.FindCardById(cardId);
            if (card == null)
            {
                if (skill != null)
                {
                    Dictionary<string, int> heroesDict =
                        ((HeroSkillsList) GlobalManager.Instance.Requests["out.myheroskills"])
                            .CountInCollection;

                    if (heroesDict.ContainsKey(skill.StringId))
                    {
                        if (heroesDict[skill.StringId] < skill.MaxCount)
                        {
                            AddNewCard(skill.StringId);
                        }

                        heroesDict[skill.StringId] += 1;
                    }
                    else
                    {
                        heroesDict.Add(skill.StringId, 1);
                        AddNewCard(skill.StringId);
                    }
                }
            }
            else
            {
                if (dict.ContainsKey(card.StringId))
                {
                    if (dict[card.StringId] < card.MaxCount)
                    {
                        AddNewCard(card.StringId);
                    }

                    dict[card.StringId] += 1;
                }
                else
                {
                    dict.Add(card.StringId, 1);
                    AddNewCard(card.StringId);
                }
            }
        }

        public void OpenPack(OpenPackResponse r)
        {
            // Ids are handled one by one, so a pack holding the same id twice raises its count
            // twice.
            foreach (string s in r.OpenCards)
            {
                AddOneCard(s);
            }
        }

        string GetFaction(string cardId)
        {
            CompressedCard card = FindCardById(cardId);
            HeroSkill skill = AvailableHeroSkills.Instance.FindSkillById(cardId);

            // The card's faction is preferred over the skill's, and both are lowercased to match
            // the keys of _newCardsFactionCount.
            if (card != null)
            {
                return card.Faction.ToLower();
            }

            if (skill != null)
            {
                return skill.Faction.ToLower();
            }

            return string.Empty;
        }

        public void AddNewCard(string cardId)
        {
            var faction = GetFaction(cardId);

            if (_newCardsFactionCount.ContainsKey(faction))
            {
                _newCardsFactionCount[faction] += 1;
            }
            else
            {
                _newCardsFactionCount.Add(faction, 1);
            }

            _newCardsList.Add(cardId);


            ScLogger.D("new card added    " + faction + "  name   " + cardId);
        }

        public void RemoveNewCard(string cardId)
        {
            // Removes every copy of the id, lowering its faction count once per copy so both
            // collections stay in step.
            while (_newCardsList.Contains(cardId))
            {
                _newCardsList.Remove(cardId);

                var faction = GetFaction(cardId);
                if (_newCardsFactionCount.ContainsKey(faction))
                {
                    _newCardsFactionCount[faction] -= 1;
                }

                ScLogger.D("new card removed    " + faction + "  name   " + cardId);
            }
        }

        public int GetFactionCount(string faction)
        {
            // The faction is lowercased because AddNewCard stores the keys that way, which makes
            // the lookup case-insensitive.
            if (_newCardsFactionCount.ContainsKey(faction.ToLower()))
            {
                return _newCardsFactionCount[faction.ToLower()];
            }

            return 0;
        }

        public bool CheckNewCard(string cardId)
        {
            return _newCardsList.Contains(cardId);
        }
    }
}
