/*
 * Represents a hero in play, read from JSON. Init fills the numeric stats with a 0 or null
 * fallback for each. It then builds the nested Hero, HeroSkill, Weapon, Effect and CypherList
 * objects through the factories registered in GlobalManager's Requests. Enchantment cards are
 * merged into the same CypherList as the cyphers. ApStat and HpStat expose the damage and health
 * fields to IStatsChanger, so writes through them change Damage and Health.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Game.Data
{
    public class HeroUnit : BaseResponse, IStatsChanger
    {
        #region Fields
        #region Queries
        #region Hero
        private Hero _hero;
        public Hero Hero
        {
            get { return _hero; }
        }
        #endregion

        #region ID
        private String _id;
        public String Id
        {
            get { return _id; }
        }
        #endregion

        #region Get/SetHealth
        private int _health;
        public int Health
        {
            get { return _health;}
        }
        #endregion

        #region Get/SetMaxHealth
        private int _maxHealth;
        public int MaxHealth
        {
            get { return _maxHealth; }
        }
        #endregion

        #region Get/SetMaxEnergy
        private int _maxEnergy;
        public int MaxEnergy
        {
            get { return _maxEnergy; }
        }
        #endregion

        #region Get/SetCurrentEnergy
        private int _currentEnergy;
        public int CurrentEnergy
        {
            get { return _currentEnergy; }
        }
        #endregion

        #region AbilityStatus
        private bool _abilityStatus;
        public bool AbilityStatus
        {
            get { return _abilityStatus; }
        }
        #endregion

        #region Get/SetCurrentMana
        private int _currentMana;
        public int CurrentMana
        {
            get { return _currentMana; }
            set
            {
                _currentMana = value;
            }
        }
        #endregion

        #region Power
        private int _power;
        public int Power
        {
            get { return _power; }
        }
        #endregion

        #region Get/SetMaxMana
        private int _maxMana;
        public int MaxMana
        {
            get { return _maxMana; }
            set
            {
                _maxMana = value;
            }
        }
        #endregion

        #region PsyCharge
        private int _psyCharge;
        public int PsyCharge
        {
            get { return _psyCharge; }
        }
        #endregion

        #region CurOverload
        private int _curOverload;
        public int CurOverload
        {
            get { return _curOverload; }
            set { _curOverload = value; }
        }
        #endregion

        #region NextOverload
        private int _nextOverload;
        public int NextOverload
        {
            get { return _nextOverload; }
            set { _nextOverload = value; }
        }
        #endregion

        #region Weapon
        private Weapon _weapon;
        public Weapon Weapon
        {
            get { return _weapon; }
        }
        #endregion

        #region Skills
        /// <summary>
        /// Created with the object and only appended to by Init, so running Init twice on one
        /// instance doubles the entries.
        /// </summary>
        private List<HeroSkill> _skills = new List<HeroSkill>();
        public List<HeroSkill> Skills
        {
            get { return _skills; }
        }
        #endregion

        #region CypherList
        private CypherList _cypherList;
        public CypherList CypherList
        {
            get { return _cypherList; }
        }
        #endregion

        #region IsActive
        /// <summary>
        /// Evaluated on every read by asking the shared "variants" response whether any actions
        /// exist for this unit's id.
        /// </summary>
        public bool IsActive
        {
            get
            {
                Variants _vars = (Variants) Engine.SimpleSingleton<GlobalManager>.Instance.Requests["variants"];
                return _vars.HasAnyActions(_id);
            }
        }
        #endregion

        #region Attack
        private int _damage;
        public int Damage
        {
            get { return _damage; }
        }
        #endregion

        #region BotId
        /// <summary>
        /// An empty or missing bot id falls back to the hero's faction. Either way the result is
        /// lower-cased, so "Red" and "red" yield the same value.
        /// </summary>
        private String _botId;
        public String BotId
        {
            get
            {
                if (String.IsNullOrEmpty(_botId))
                    return Hero.Faction.ToLower();
                else
                    return _botId.ToLower();
            }
        }
        #endregion

        #region EffectsList
        private List<Effect> _effectsList = new List<Effect>();
        public List<Effect> EffectsList
        {
            get { return _effectsList; }
            set { _effectsList = value; }
        }
        #endregion
        #endregion
        #endregion

        #region Methods
        #region ContainsEffect()
        /// <summary>
        /// Case-insensitive because both sides are lower-cased. For example, a tag "Stun" matches
        /// "stun". Returns at the first match and returns false for an empty list.
        /// </summary>
        public bool ContainsEffect(string e)
        {
            foreach(Effect effect in EffectsList)
            {
                if (effect.Tag.ToLower() == e.ToLower()) return true;
            }
            return false;
        }
        #endregion
        #endregion

        #region Methods implementation
        public override Interfaces.IResponse Init(JSONObject json)
        {
            json.GetField(ref _id, TYPE_KEY_ID, s =>
            {
                _id = null;
            });
            json.GetField(ref _health, TYPE_KEY_HEALTH, s =>
            {
                _health = 0;
            });
            json.GetField(ref _maxHealth, TYPE_KEY_HEALTH_MAX, s =>
            {
                _maxHealth = 0;
            });
            json.GetField(ref _currentMana, TYPE_KEY_MANA, s =>
            {
                _currentMana = 0;
            });
            json.GetField(ref _maxMana, TYPE_KEY_MANA_MAX, s =>
            {
                _maxMana = 0;
            });
            json.GetField(ref _currentEnergy, TYPE_KEY_ENERGY, s =>
            {
                _currentEnergy = 0;
            });
            json.GetField(ref _maxEnergy, TYPE_KEY_ENERGY_MAX, s =>
            {
                _maxEnergy = 0;
            });
            json.GetField(ref _power, TYPE_KEY_POWER, s =>
            {
                _power = 0;
            });
            json.GetField(ref _psyCharge, TYPE_KEY_PSYCHARGE, s =>
            {
                _psyCharge = 0;
            });
            json.GetField(ref _curOverload, TYPE_KEY_CUR_OVERLOAD, s =>
            {
                _curOverload = 0;
            });
            json.GetField(ref _nextOverload, TYPE_KEY_NEXT_OVERLOAD, s =>
            {
                _nextOverload = 0;
            });
            json.GetField(ref _damage, TYPE_KEY_DAMAGE, s =>
            {
                _damage = 0;
            });
            json.GetField(ref _botId, TYPE_KEY_BOT_ID, s =>
            {
                _botId = null;
            });

            // The hero is created from the nested hero object through the factory registered under
            // TYPE_KEY_HERO.
            JSONObject json_hero = json [TYPE_KEY_HERO];
            _hero = (Hero) Engine.SimpleSingleton<GlobalManager>.Instance.Requests[TYPE_KEY_HERO].Create(json_hero, false);

            JSONObject json_skills = json [TYPE_KEY_SKILLS];

            // A missing or non-array skills value leaves Skills as it was, with no error.
            if ((json_skills != null) && (json_skills.IsArray))
                for (int i = 0; i < json_skills.Count; ++i)
                {
                    _skills.Add((HeroSkill) Engine.SimpleSingleton<GlobalManager>.Instance.Requests["heroskill"].Create(json_skills [i], false));
                }
            // A JSON null weapon gives a null Weapon, so callers have to check Weapon before using
            // it.
            if (!json [TYPE_KEY_WEAPON].IsNull)
            {
                _weapon = (Weapon) Engine.SimpleSingleton<GlobalManager>.Instance.Requests[TYPE_KEY_WEAPON].Create(json [TYPE_KEY_WEAPON], false);
            } else
            {
                _weapon = null;
            }

            // Effects are appended to the existing list, under the same rules as the skills array.
            JSONObject json_effects = json [TYPE_KEY_EFFECTS];
            
            if ((json_effects != null) && (json_effects.IsArray))
                for (int i = 0; i < json_effects.Count; ++i)
                {
                    EffectsList.Add((Effect) Engine.SimpleSingleton<GlobalManager>.Instance.Requests["effect"].Create(json_effects [i], false));
                }

            // Cyphers and enchantments are parsed as separate lists, and then the enchantment
            // cards are appended to the cypher list. Two cyphers and one enchantment give
            // CypherList.Cards a count of 3.
            _cypherList = (CypherList) Engine.SimpleSingleton<GlobalManager>.Instance.Requests["cypherlist"].Create(json [TYPE_KEY_CYPHERS], false);
            CypherList enchantmentsCypherlist = (CypherList) Engine.SimpleSingleton<GlobalManager>.Instance.Requests["cypherlist"].Create(json [TYPE_KEY_ENCHANTMENT], false);

            foreach(Card card in enchantmentsCypherlist.Cards)
            {
                _cypherList.Cards.Add(card);
            }

            json.GetField(ref _abilityStatus, TYPE_KEY_ABILITY_STATUS, s =>
            {
                _abilityStatus = false;
            });
            // The type is read last, after all nested objects have been built.
            json.GetField(ref _type, TYPE_KEY_TYPE, s =>
            {
                _type = null;
            });                    
            return this;
        }
        
        public override Interfaces.IResponse CreateInstance()
        {
            return new HeroUnit();
        }
        
        public override void Perfom()
        {}

        /// <summary>
        /// Uses the hero's name, so it needs a hero created by Init.
        /// </summary>
        public override string ToString()
        {
            return _hero.Name;
        }

        #region AP stat implementation
        /// <summary>
        /// Backed by the same field as Damage, so setting ApStat changes Damage.
        /// </summary>
        public int ApStat
        {
            get
            {
                return _damage;
            }
            set
            {
                _damage = value;
            }
        }

        #endregion

        #region HP stat implementation
        /// <summary>
        /// Backed by the same field as Health. Nothing here caps it at MaxHealth or at zero.
        /// </summary>
        public int HpStat
        {
            get
            {
                return _health;
            }
            set
            {
                _health = value;
            }
        }

        #endregion
        #endregion
    }
}
