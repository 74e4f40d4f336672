/*
 * Holds a lightweight card description parsed from JSON: stats, costs, localized name, description
 * and group, and metadata such as faction and quality. Init fills each field from its JSON key and
 * uses 0, false or null for missing keys. It marks the card a spell when health is zero. Several
 * properties compute their value when read, from localization singletons or the player's
 * collection under "out.mycards", so they reflect current state rather than values fixed at parse
 * time.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data.Common;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
    public class CompressedCard : BaseResponse, ICard
    {
        private ParametrizedString _name;
        private string _id;
        private string _stringId;
        private string _stringParentId;
        private string _cardType;
        private bool _isStandalone;
        private ParametrizedString _description;
        private ParametrizedString _group;
        private string _faction;
        private string _quality;
        private List<string> _startEffects = new List<string>();
        private int _attack;
        private int _health;
        private int _manaCost;
        private int _energyCost;
        private int _disenchantCost;
        private int _createCost;
        private int _healthDelta;
        private int _maxCount;
        private int _countInUserCollection;
        private int _count;
        private bool _isSpell;

        public CompressedCard()
        {
        }

        /// <summary>
        /// Used by Clone to set the core identity and stats in one call.
        /// </summary>
        private CompressedCard(ParametrizedString name, ParametrizedString description, string id, int attack, int health, int mana, string stringId, string faction)
        {
            _name = name;
            _description = description;
            _id = id;
            _attack = attack;
            _health = health;
            _manaCost = mana;
            _stringId = stringId;
            _faction = faction;
        }

        /// <summary>
        /// Builds a new card from the core fields plus the response JSON, group, card type,
        /// quality, spell flag, type, and the create, disenchant and health-delta values. Fields
        /// not listed keep their default values in the copy.
        /// </summary>
        public CompressedCard Clone()
        {
            return new CompressedCard(_name, _description, _id, _attack, _health, _manaCost, _stringId, _faction)
                   {
                       ResponseJson = ResponseJson,
                       _group = _group,
                       _cardType = _cardType,
                       _quality = _quality,
                       _isSpell = _isSpell,
                       _type = _type,
                       _createCost = _createCost,
                       _disenchantCost = _disenchantCost,
                       _healthDelta = _healthDelta
                   };
        }

        public List<string> StartEffects { get { return _startEffects; } }

        public string Id { get { return _id; } }

        /// <summary>
        /// Cost and ManaCost both return the mana cost read from the TYPE_KEY_MANA_MAX key.
        /// </summary>
        public int Cost { get { return _manaCost; } }

        public int Attack { get { return _attack; } }

        public int Health { get { return _health; } }

        public int ManaCost { get { return _manaCost; } }

        /// <summary>
        /// Name and Description read the parametrized strings, which stay null until Init or Clone
        /// sets them.
        /// </summary>
        public string Name { get { return _name.BuiltString; } }

        public int Count { get { return _count; } set { _count = value; } }

        public ParametrizedString ParametrizedDescriptionString { get { return _description; } }

        public string Description { get { return _description.BuiltString; } }

        public string CardTypeTranslated
        {
            // The raw card type is lower-cased, looked up as a localization key, and the
            // translated result is lower-cased again for display.
            get { return SimpleSingleton<CaseTranslator>.Instance.TranslateCase(SimpleSingleton<Localization.Strings>.Instance.GetString(_cardType.ToLower()), CaseTranslator.Case.Lower); }
        }

        public bool IsHeroSkill
        {
            get { return false; }
        }

        public string CardType
        {
            get { return _cardType; }
        }

        public bool IsDispersible
        {
            // True when either the disenchant or the create cost is non-zero. A card whose JSON
            // lacked both keys has both costs at 0 and counts as not dispersible.
            get { return _disenchantCost != 0 || _createCost != 0; }
        }

        public string StringId { get { return _stringId; } }

        public bool IsSpell { get { return _isSpell; } }

        /// <summary>
        /// The stored type is lower-cased before comparing with the key constant, and a null type
        /// gives false; IsWeapon below follows the same rule.
        /// </summary>
        public bool IsUnit { get { return _cardType != null && _cardType.ToLower() == TYPE_KEY_UNIT; } }

        public bool IsWeapon { get { return _cardType != null && _cardType.ToLower() == TYPE_KEY_WEAPON; } }

        public string Group
        {
            get
            {
                // Weapons show the localized weapon label with its first letter upper-cased
                // instead of their own group text.
                if (_cardType != null && _cardType.ToLower() == TYPE_KEY_WEAPON)
                    return SimpleSingleton<CaseTranslator>.Instance.TranslateCase(SimpleSingleton<Localization.Strings>.Instance.GetString(TYPE_KEY_WEAPON), CaseTranslator.Case.MakeFirstLetterUpper);
                return _group.BuiltString;
            }
        }

        /// <summary>
        /// Reads the English text of the group, so the value stays the same whatever the current
        /// locale is.
        /// </summary>
        public string GroupId { get { return _group.StringForLocale("en"); } }

        public string Faction { get { return _faction; } }

        public int MaxCount { get { return _maxCount; } }

        public IPlayerCardCollectionInfo CollectionInfo
        {
            // Returns the shared player collection registered under "out.mycards", the same object
            // for every card.
            get { return (PlayerCards)GlobalManager.Instance.Requests["out.mycards"]; }
        }

        public int HealthDelta { get { return _healthDelta; } }

        public int CountInUserCollection
        {
            get
            {
                // Looks up this card's StringId in the player's collection each time it is read,
                // and returns 0 when the id is absent.
                return ((PlayerCards)GlobalManager.Instance.Requests["out.mycards"]).CountInCollection.ContainsKey(StringId) ? ((PlayerCards)GlobalManager.Instance.Requests["out.mycards"]).CountInCollection[StringId] : 0;
            }
            set { _countInUserCollection = value; }
        }

        public string Quality { get { return _quality; } set { _quality = value; } }

        public bool IsStandalone { get { return _isStandalone; } set { _isStandalone = value; } }

        public int DisenchantCost { get { return _disenchantCost; } set { _disenchantCost = value; } }

        public int CreateCost { get { return _createCost; } set { _createCost = value; } }

        public int EnergyCost { get { return _energyCost; } }
        public string StringParentId { get { return _stringParentId; } }

        public override IResponse Init(JSONObject json)
        {
            // Missing numeric fields fall back to 0, so JSON without a health key leaves health at
            // 0 and marks the card a spell at the end of Init.
            json.GetField(ref _attack, TYPE_KEY_DAMAGE, delegate(string s) { _attack = 0; });
            json.GetField(ref _health, TYPE_KEY_HEALTH, delegate(string s) { _health = 0; });
            json.GetField(ref _healthDelta, TYPE_KEY_HEALTH_DELTA, delegate(string s) { _healthDelta = 0; });
            // Name, description and group are each built from their own key together with the same
            // params node.
            _name = new ParametrizedString(json[TYPE_KEY_NAME], json[TYPE_KEY_PARAMS], false);
            _description = new ParametrizedString(json[TYPE_KEY_DESCRIPTION], json[TYPE_KEY_PARAMS], false);
            _group = new ParametrizedString(json[TYPE_KEY_CARD_GROUP], json[TYPE_KEY_PARAMS], false);
            json.GetField(ref _stringId, "uniquestringid", delegate(string s) { _stringId = null; });
            json.GetField(ref _stringParentId, TYPE_KEY_CARD_PARENT_ID, delegate(string s) { _stringParentId = null; });
            json.GetField(ref _id, TYPE_KEY_ID, delegate(string s) { _id = null; });
            json.GetField(ref _cardType, TYPE_KEY_CARD_TYPE, delegate(string s) { _cardType = null; });
            json.GetField(ref _quality, TYPE_KEY_QUALITY, delegate(string s) { Quality = null; });
            json.GetField(ref _faction, TYPE_KEY_FACTION, delegate(string s) { _faction = null; });
            json.GetField(ref _maxCount, TYPE_KEY_MAX_COUNT, delegate(string s) { _maxCount = 0; });
            json.GetField(ref _disenchantCost, TYPE_KEY_DISENCHANT_COST, delegate(string s) { DisenchantCost = 0; });
            json.GetField(ref _createCost, TYPE_KEY_CREATE_COST, delegate(string s) { CreateCost = 0; });
            json.GetField(ref _isStandalone, TYPE_KEY_STANDALONE, delegate(string s) { IsStandalone = false; });

            // Start effects are appended to the existing list, one raw string per array element.
            if (json.HasField(TYPE_KEY_START_EFFECTS))
                for (int i = 0; i < json[TYPE_KEY_START_EFFECTS].Count; i++)
                    StartEffects.Add(json[TYPE_KEY_START_EFFECTS][i].str);

            json.GetField(ref _manaCost, TYPE_KEY_MANA_MAX, delegate(string s) { _manaCost = 0; });
            json.GetField(ref _energyCost, TYPE_KEY_ENERGY, delegate(string s) { _energyCost = 0; });
            json.GetField(ref _type, TYPE_KEY_TYPE, delegate(string s) { _type = null; });
            // Only a health of exactly 0 sets the spell flag; for example, a spell JSON with no
            // health key. Non-zero health leaves the flag as it was rather than setting it to
            // false.
            if (_health == 0) _isSpell = true;
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new CompressedCard();
        }

        public override void Perfom()
        {
        }

        public override string ToString()
        {
            return Name + " (CompressedCard)";
        }
    }
}
