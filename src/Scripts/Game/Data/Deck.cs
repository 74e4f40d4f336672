/*
 * Holds one player deck as stacks of cards, kept in a DeckCardsList, plus a separate list of hero
 * skills (modules); each entry carries a Count of copies. Init fills both from server JSON and
 * resolves the hero and skills through shared response objects in GlobalManager.Instance.Requests.
 * Editing goes through AddCard/AddModule and RemoveCard/RemoveModule, which bump, create or drop
 * stacks. UpdateResponseJson writes edits back into ResponseJson. CloneDeck and Commit rebuild a
 * copy from that JSON, so a snapshot holds only edits that were written back first. The remaining
 * properties derive counts, averages and per-module lists from the stacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Engine;
using UnityEngine;
using Assets.Scripts.Serialization;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
    public class Deck : BaseResponse, IComparable
    {
        /// <summary>
        /// One entry per distinct skill StringId, and its Count is the number of copies in the
        /// deck. Entries added by AddModule are Clone() results, not the skill object that was
        /// passed in.
        /// </summary>
        private List<HeroSkill> _modulesList = new List<HeroSkill>();
        /// <summary>
        /// Snapshot set by Commit and returned by GetCommitedDeck; it stays null until Commit runs.
        /// </summary>
        private Deck _revertDeck;
        private Hero _hero;
        private string _name;
        private string _id;
        private string _signature;
        private DeckCardsList _cardsDeckList;
        private bool _customizable;
        private bool _basic;

        /// <summary>
        /// Uses the given card list as is, without copying it. _customizable keeps its default
        /// false here, unlike the parameterless constructor, which sets it true.
        /// </summary>
        public Deck(Hero hero, string name, DeckCardsList cardsList)
        {
            Hero = hero;
            _name = name;
            _cardsDeckList = cardsList;
        }

        public Deck()
        {
            _customizable = true;
            _cardsDeckList = new DeckCardsList();
        }

        public bool Predefined { get; set; }

        public bool Customizable
        {
            get { return _customizable; }
        }

        public void RemoveCard(CompressedCard card)
        {
            _cardsDeckList.RemoveCard(card);
        }

        /// <summary>
        /// Takes one copy off the skill's stack and drops the entry when its last copy goes. The
        /// skill must already be in the deck; otherwise CheckModule returns -1 and the list indexer
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public void RemoveModule(HeroSkill skill)
        {
            int m = CheckModule(skill.StringId);
            if (_modulesList[m].Count > 1)
            {
                _modulesList[CheckModule(skill.StringId)].Count -= 1;
            }
            else
            {
                _modulesList.RemoveAt(m);
            }
        }

        /// <summary>
        /// notFromCollection is inverted into DeckCardsList's additionalCheck. Passing true skips
        /// the collection and MaxCount limits; passing false enforces them.
        /// </summary>
        public void AddCard(CompressedCard card, bool notFromCollection)
        {
            _cardsDeckList.AddCard(card, !notFromCollection);
        }

        /// <summary>
        /// Adds with limits enforced, the same as AddCard(card, false).
        /// </summary>
        public void AddCard(CompressedCard card)
        {
            _cardsDeckList.AddCard(card, true);
        }

        /// <summary>
        /// A new skill enters as a clone whose Count is raised by one, but only if the player owns
        /// at least one copy or notFromCollection is true. An existing stack grows by one only
        /// while it is below both MaxCount and CountInUserCollection, unless notFromCollection
        /// bypasses both. Example: a stack at Count 2 with MaxCount 2 stays at 2 unless
        /// notFromCollection is true.
        /// </summary>
        public void AddModule(HeroSkill skill, bool notFromCollection = false)
        {
            if (CheckModule(skill.StringId) == -1)
            {
                if (skill.CountInUserCollection > 0 || notFromCollection)
                {
                    var s = skill.Clone();
                    s.Count += 1;
                    _modulesList.Add(s);
                }
            }
            else
            {
                if (notFromCollection ||
                    ((_modulesList[CheckModule(skill.StringId)].Count < skill.MaxCount) && (_modulesList[CheckModule(skill.StringId)].Count < skill.CountInUserCollection)))
                {
                    _modulesList[CheckModule(skill.StringId)].Count += 1;
                }
            }
        }

        /// <summary>
        /// Linear search by StringId; returns the index of the first match, or -1 when there is
        /// none.
        /// </summary>
        int CheckModule(string stringId)
        {
            for (int i = 0; i < _modulesList.Count; i++)
            {
                if (_modulesList[i].StringId == stringId)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Returns DeckCardsList.CheckLimit, which is true only when this card's stack Count equals
        /// MaxCount exactly. It is false when the card is absent or its stack is below the limit.
        /// </summary>
        public bool CheckIsAvailable(CompressedCard card)
        {
            return _cardsDeckList.CheckLimit(card);
        }

        /// <summary>
        /// For skills this is the same test as CheckIsInDeck: true whenever any copy of the skill
        /// is present.
        /// </summary>
        public bool CheckIsAvailable(HeroSkill card)
        {
            return CheckIsInDeck(card);
        }

        public bool CheckIsInDeck(CompressedCard card)
        {
            return _cardsDeckList.CheckIsInDeck(card);
        }

        public bool CheckIsInDeck(HeroSkill card)
        {
            return _modulesList.Any(c => c.StringId == card.StringId);
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public Hero Hero
        {
            get { return _hero; }
            set { _hero = value; }
        }

        /// <summary>
        /// Total card copies over all stacks; modules are not counted.
        /// </summary>
        public int Count()
        {
            int i = 0;
            for (int j = 0; j < CardsList.Count; j++)
            {
                i += CardsList[j].Count;
            }
            return i;
        }

        public int Health
        {
            // Adds card copies, each module's HealthDelta and each card's HealthDelta. Both deltas
            // are added once per stack, not per copy. Example: 20 copies in 10 stacks, each with
            // HealthDelta 1 and no modules, gives 20 + 10 = 30.
            get { return Count() + ModulesList.Sum(hs => hs.HealthDelta) + CardsList.Sum(cc => cc.HealthDelta); }
        }

        public int MinionsCount
        {
            // Counts copies that are neither spells nor weapons.
            get { return CardsList.Sum(card => (!card.IsSpell && !card.IsWeapon) ? card.Count : 0); }
        }

        public int TacticsCount
        {
            get { return CardsList.Sum(card => card.IsSpell ? card.Count : 0); }
        }

        /// <summary>
        /// Exposes the DeckCardsList's own list. The setter replaces that list, so references taken
        /// earlier no longer follow the deck.
        /// </summary>
        public List<CompressedCard> CardsList
        {
            get { return _cardsDeckList._cardsList; }
            set { _cardsDeckList._cardsList = value; }
        }

        /// <summary>
        /// One id per copy, in list order; a stack with Count 3 yields its id three times.
        /// </summary>
        public List<string> CardsIdList
        {
            get
            {
                var ret = new List<string>();
                for (int i = 0; i < CardsList.Count; i++)
                {
                    for (int j = 0; j < CardsList[i].Count; j++)
                    {
                        ret.Add(CardsList[i].StringId);
                    }
                }
                return ret;
            }
        }

        public List<string> ModulesIdList
        {
            get
            {
                var ret = new List<string>();
                for (int i = 0; i < ModulesList.Count; i++)
                {
                    for (int j = 0; j < ModulesList[i].Count; j++)
                    {
                        ret.Add(ModulesList[i].StringId);
                    }
                }
                return ret;
            }
        }

        /// <summary>
        /// Unlike ModulesIdList, these five lists hold one entry per stack and are all sorted by
        /// StringId, so index k in each list refers to the same skill.
        /// </summary>
        public List<string> Modules { get { return GetModulesIds(_modulesList); } }
        public List<string> ModulesName { get { return GetModulesNames(_modulesList); } }
        public List<string> ModulesTypes { get { return GetModulesTypes(_modulesList); } }
        public List<int> ModulesRarity { get { return GetModulesRarity(_modulesList); } }
        public List<int> ModulesCost { get { return GetModulesCost(_modulesList); } }

        public bool Basic
        {
            get { return _basic; }
            set { _basic = value; }
        }
        /// <summary>
        /// Setting Id also writes it to the "uid" field of ResponseJson, so CloneDeck and anything
        /// else that reads that JSON see the new id.
        /// </summary>
        public string Id
        {
            get { return _id; }
            set
            {
                _id = value;
                ResponseJson.SetField("uid", Id);
            }
        }

        public string Signature
        {
            get { return _signature; }
            set { _signature = value; }
        }

        /// <summary>
        /// Missing name or uid become null. A hero given as a string is looked up by UniqueId in
        /// the "out.myheroes" response and is null if nothing matches; a hero given as an object is
        /// built through the hero factory.
        /// </summary>
        public override IResponse Init(JSONObject json)
        {
            ResponseJson = json;
            json.GetField(ref _name, TYPE_KEY_NAME, s => _name = null);
            json.GetField(ref _id, "uid", s => _id = null);
            var hero = json[TYPE_KEY_HERO];
            if (hero != null && !hero.IsNull)
            {
                if (hero.IsString)
                {
                    Hero = ((AvailableHeroes) GlobalManager.Instance.Requests["out.myheroes"])
                        .HeroesList.Find(h => h.UniqueId == hero.str);
                }
                else
                {
                    Hero = (Hero)GlobalManager.Instance.Requests[TYPE_KEY_HERO].Create(hero, false);
                }
            }
                
            // Cards are added with additionalCheck false, so a stored deck loads in full even
            // beyond the player's collection or MaxCount. The list is then ordered by mana cost.
            _cardsDeckList = new DeckCardsList();
            var cardsJsonArr = json[TYPE_KEY_CARDS];
            var cardListResponse = (CompressedCardsList)new CompressedCardsList().Init(cardsJsonArr);
            foreach (var item in cardListResponse.List) 
                _cardsDeckList.AddCard(item, false);
            SortByMana();

            // Each skill id is resolved through AvailableHeroSkills and unknown ids are skipped. A
            // repeated id raises that stack's Count, and collection limits are bypassed.
            var skillsJson = json[TYPE_KEY_SKILLS];
            if (skillsJson != null && !skillsJson.IsNull)
            {
                foreach (var s in skillsJson.list)
                {
                    var skill = AvailableHeroSkills.Instance.FindSkillById(s.str);
                    if (skill != null)
                    {
                        AddModule(skill, true);
                    }
                }
            }

            // Absent flags fall back to basic false and customizable true.
            json.GetField(ref _basic, "basic", s => _basic = false);
            json.GetField(ref _customizable, "customizable", s => _customizable = true);
            json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);
            ResponseJson = json;
            return this;
        }

        /// <summary>
        /// Rewrites only cards, skills and name in ResponseJson. Cards and modules are both written
        /// one id per copy.
        /// </summary>
        public void UpdateResponseJson()
        {
            var cardsJson = new JSONObject();
            ResponseJson.RemoveField(TYPE_KEY_CARDS);
            for (int i = 0; i < CardsList.Count; i++)
            {
                for (int j = 0; j < CardsList[i].Count; j++)
                {
                    cardsJson.Add(CardsList[i].StringId);
                }
            }
            ResponseJson.RemoveField(TYPE_KEY_SKILLS);
            var modulesJson = new JSONObject();
            for (int i = 0; i < ModulesList.Count; i++)
            {
                for (int j = 0; j < ModulesList[i].Count; j++)
                    modulesJson.Add(ModulesList[i].StringId);
            }
            ResponseJson.AddField(TYPE_KEY_CARDS, cardsJson);
            ResponseJson.AddField(TYPE_KEY_SKILLS, modulesJson);
            ResponseJson.SetField(TYPE_KEY_NAME, _name);
        }

        /// <summary>
        /// OrderBy is a stable sort, so cards with equal ManaCost keep their previous relative
        /// order.
        /// </summary>
        public void SortByMana()
        {
            _cardsDeckList._cardsList = _cardsDeckList._cardsList.OrderBy(x => x.ManaCost).ToList();
        }

        public override IResponse CreateInstance()
        {
            return new Deck();
        }

        /// <summary>
        /// Builds a new Deck from ResponseJson through the deck factory instead of copying fields.
        /// In-memory edits are lost unless UpdateResponseJson ran first.
        /// </summary>
        public Deck CloneDeck()
        {
            return (Deck)GlobalManager.Instance.Requests[TYPE_KEY_DECK].Create(ResponseJson, true);
        }

        public override void Perfom()
        { }

        /// <summary>
        /// Mean rarity value per card copy, with each copy's Quality mapped through RarityStorage.
        /// With no cards the float division is 0/0, which gives NaN.
        /// </summary>
        public float AverageRarity
        {
            get
            {
                float rarity = 0;
                int num = 0;
                for (int i = 0; i < CardsList.Count; i++)
                {
                    for (int j = 0; j < CardsList[i].Count; j++)
                    {
                        rarity += RarityStorage.Instance.RarityValue(CardsList[i].Quality);
                        num++;
                    }
                }
                return rarity / num;
            }
        }

        /// <summary>
        /// The same per-copy mean for modules; the result is NaN when the deck has no modules.
        /// </summary>
        public float AverageModuleRarity
        {
            get
            {
                float rarity = 0;
                int num = 0;
                for (int i = 0; i < ModulesList.Count; i++)
                {
                    for (int j = 0; j < ModulesList[i].Count; j++)
                    {
                        rarity += RarityStorage.Instance.RarityValue(ModulesList[i].Quality);
                        num++;
                    }
                }
                return rarity / num;
            }
        }

        /// <summary>
        /// Mean ManaCost per card copy. Example: two copies at cost 3 and one at cost 6 give 12 / 3
        /// = 4. The result is NaN for a deck with no cards.
        /// </summary>
        public float AverageSupplyCost
        {
            get
            {
                float cost = 0;
                int num = 0;
                for (int i = 0; i < CardsList.Count; i++)
                {
                    for (int j = 0; j < CardsList[i].Count; j++)
                    {
                        cost += CardsList[i].ManaCost;
                        num++;
                    }
                }
                return cost / num;
            }
        }

        /// <summary>
        /// Sum of CreateCost over every copy; the result is 0 for a deck with no cards.
        /// </summary>
        public int TotalScrapCost
        {
            get
            {
                int cost = 0;
                for (int i = 0; i < CardsList.Count; i++)
                {
                    for (int j = 0; j < CardsList[i].Count; j++)
                    {
                        cost += CardsList[i].CreateCost;
                    }
                }
                return cost;
            }
        }

        /// <summary>
        /// Clamps each stack to the card's own CountInUserCollection and drops stacks that reach 0.
        /// The i-- rechecks the slot that RemoveAt shifted the next stack into. Example: Count 2
        /// with 1 owned becomes 1, and Count 1 with 0 owned is removed.
        /// </summary>
        public void RemoveUnavailableCards()
        {
            for (int i = 0; i < CardsList.Count; i++)
            {
                CardsList[i].Count = Mathf.Min(CardsList[i].Count, CardsList[i].CountInUserCollection);
                if (CardsList[i].Count == 0)
                {
                    CardsList.RemoveAt(i);
                    i--;
                }
            }
        }

        /// <summary>
        /// Applies the same clamping and removal to modules, checked against each skill's
        /// CountInUserCollection.
        /// </summary>
        public void RemoveUnavailableModules()
        {
            for (int i = 0; i < ModulesList.Count; i++)
            {
                ModulesList[i].Count = Mathf.Min(ModulesList[i].Count, ModulesList[i].CountInUserCollection);
                if (ModulesList[i].Count == 0)
                {
                    ModulesList.RemoveAt(i);
                    i--;
                }
            }
        }

        /// <summary>
        /// The deck is playable only when every card and module stack is within what the player
        /// owns and there are at least Config.Instance.MinCardsInDeckCount card copies. Modules do
        /// not count toward that minimum.
        /// </summary>
        public bool IsDeckAvailable()
        {
            return AreAllCardsAvailable && AreAllModulesAvailable && Count() >= Config.Instance.MinCardsInDeckCount;
        }

        /// <summary>
        /// Checks stacks against the shared "out.mycards" response, not each card's
        /// CountInUserCollection. It returns false at the first stack that exceeds the owned count.
        /// </summary>
        public bool AreAllCardsAvailable
        {
            get
            {
                var cardsResponse = (PlayerCards)GlobalManager.Instance.Requests["out.mycards"];
                foreach (var c in CardsList)
                {
                    if (c.Count > cardsResponse.CardsCount(c.StringId))
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Checks skill stacks against the shared "out.myheroskills" response in the same way.
        /// </summary>
        public bool AreAllModulesAvailable
        {
            get
            {
                var skillsResponse = (HeroSkillsList)GlobalManager.Instance.Requests["out.myheroskills"];
                foreach (var c in ModulesList)
                {
                    if (c.Count > skillsResponse.SkillsCount(c.StringId))
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public List<HeroSkill> ModulesList
        {
            get
            {
                return _modulesList;
            }
        }

        /// <summary>
        /// Orders decks by card count. Equal counts compare as 0.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (this == obj)
                return 0;
            if (obj == null)
                return 1;
            var tD = obj as Deck;
            if (tD != null)
                return Count().CompareTo(tD.Count());
            // Any object that is not a Deck makes this deck compare as greater, the same as null.
            return 1;
        }

        /// <summary>
        /// Stores a rebuilt copy for a later revert. Because the copy is built from ResponseJson,
        /// call UpdateResponseJson first so it includes current edits.
        /// </summary>
        public void Commit()
        {
            _revertDeck = CloneDeck();
        }

        public Deck GetCommitedDeck()
        {
            return _revertDeck;
        }

        public static List<string> GetModulesIds(List<HeroSkill> modules)
        {
            List<string> res = new List<string>();
            foreach (var skill in modules.OrderBy(s => s.StringId))
            {
                res.Add(skill.StringId);
            }
            return res;
        }

        public static List<string> GetModulesNames(List<HeroSkill> modules)
        {
            List<string> res = new List<string>();
            foreach (var skill in modules.OrderBy(s => s.StringId))
            {
                res.Add(skill.StringId);
            }
            return res;
        }

        /// <summary>
        /// Passive is tested first, then supply, then energy; a skill that matches none yields the
        /// text "null".
        /// </summary>
        public static List<string> GetModulesTypes(List<HeroSkill> modules)
        {
            List<string> res = new List<string>();
            foreach (var skill in modules.OrderBy(s => s.StringId))
            {
                res.Add(skill.IsPassive ? "Passive" : skill.IsSupply() ? "Supply" : skill.IsEnergy() ? "Energy" : "null");
            }
            return res;
        }

        public static List<int> GetModulesRarity(List<HeroSkill> modules)
        {
            List<int> res = new List<int>();
            foreach (var skill in modules.OrderBy(s => s.StringId))
            {
                res.Add(RarityStorage.Instance.RarityValue(skill.Quality));
            }
            return res;
        }

        /// <summary>
        /// Each stack's cost is its Mana plus its Energy.
        /// </summary>
        public static List<int> GetModulesCost(List<HeroSkill> modules)
        {
            List<int> res = new List<int>();
            foreach (var skill in modules.OrderBy(s => s.StringId))
            {
                res.Add(skill.Mana + skill.Energy);
            }
            return res;
        }
    }
}
