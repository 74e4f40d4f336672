/*
 * Holds one hero skill read from a JSON response. Init copies each field from the JSON, with every
 * GetField callback supplying that field's fallback value. It then looks up the matching
 * SkillDescription by StringId, and Name and Description read from that description. The same
 * object also acts as an ICard that reports itself as a hero skill with a MaxCount of 1. Ownership
 * counts live elsewhere: CountInUserCollection and CollectionInfo both read the shared
 * HeroSkillsList stored under "out.myheroskills" in GlobalManager's Requests.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Game.Data
{
    public class HeroSkill : BaseResponse, ICard
    {
        #region Fields
        #region Queries

        #region Id
        private String _id;
        public String Id
        {
            get { return _id; }
        }
        #endregion

        #region StringId
        /// <summary>
        /// Filled from the "uniquestringid" key rather than the id key, and exposed as StringId. It
        /// is the key used for the description lookup and for the per-skill counts in
        /// HeroSkillsList, separate from Id.
        /// </summary>
        private String _idDescription;
        public String StringId
        {
            get { return _idDescription; }
        }
        #endregion

        #region ModuleType
        private String _moduleType;
        public String ModuleType
        {
            get { return _moduleType; }
        }
        #endregion

        #region Active
        private bool _active;
        public bool Active
        {
            get { return _active; }
        }
        #endregion

        #region Mana
        private int _mana;
        public int Mana
        {
            get { return _mana; }
        }

        public int Cost
        {
            get
            {
                int result = 0;
                if (Energy > 0)
                {
                    result = 0;
                }
                else
                {
                    if (Mana > 0)
                    {
                        result = 0;
                    }
                    else
                    {
                        result = 0;
                    }
                }
                return result;
            }
        }
        #endregion

        #region Energy
        private int _energy;
        public int Energy
        {
            get { return _energy; }
        }
        #endregion

        #region IsPassive
        private bool _isPassive;
        public bool IsPassive
        {
            get { return _isPassive; }
        }
        #endregion

        #region Faction
        private String _faction;
        public String Faction
        {
            get { return _faction; }
        }
        #endregion

        #region IsStandalone
        /// <summary>
        /// Writable after parsing; Init sets it to true, not false, when the key is absent from the
        /// JSON.
        /// </summary>
        private bool _isStandalone;
        public bool IsStandalone
        {
            get { return _isStandalone; }
            set { _isStandalone = value; }
        }
        #endregion

        #region Description
        /// <summary>
        /// Forwards to the SkillDescription that Init resolved, so it can only be read after Init
        /// has found a description for StringId.
        /// </summary>
        public String Description
        {
            get { return _skillDescription.Description; }
        }
        #endregion

        #region HealthDelta
        private int _healthDelta;
        public int HealthDelta
        {
            get { return _healthDelta; }
        }
        #endregion

        #region Quality
        private String _quality;
        public String Quality
        {
            set { _quality = value; }
            get { return _quality; }
        }
        #endregion

        #region CountInUserCollection
        private int _countInUserCollection;
        public int CountInUserCollection
        {
            set
            {
                _countInUserCollection = value;
            }
            // The value comes from the shared HeroSkillsList, not from the value last set. If
            // StringId has no entry yet, a 0 entry is written into the shared dictionary first, so
            // merely reading this property adds keys. For a skill the player has never owned, the
            // getter stores 0 and then returns 0.
            get
            {
                // The cast throws InvalidCastException if the "out.myheroskills" entry is
                // registered as any other response type.
                HeroSkillsList ug = (HeroSkillsList)Engine.SimpleSingleton<GlobalManager>.Instance.Requests["out.myheroskills"];
                if (!ug.CountInCollection.ContainsKey(StringId))
                    ug.CountInCollection[StringId] = 0;
                return ug.SkillsCount(StringId);
            }
        }
        #endregion

        #region TargetsList
        private List<String> _targetsList;
        public List<String> TargetsList
        {
            get { return _targetsList; }
        }
        #endregion

        #region SkillDescription
        /// <summary>
        /// Resolved once in Init from AvailableSkills using StringId; Clone hands the same
        /// reference to the copy.
        /// </summary>
        private SkillDescription _skillDescription;
        #endregion

        #region DisenchantCost
        private int _disenchantCost;
        public int DisenchantCost
        {
            set { _disenchantCost = value; }
            get { return _disenchantCost; }
        }
        #endregion

        #region CreateCost
        private int _createCost;
        public int CreateCost
        {
            set { _createCost = value; }
            get { return _createCost; }
        }
        #endregion

        #region IsDispersible
        /// <summary>
        /// True when either cost is nonzero. For example, a disenchant cost of 0 and a create cost
        /// of 40 gives true, while both at 0 gives false.
        /// </summary>
        public bool IsDispersible
        {
            get
            {
                return _disenchantCost != 0 ||
                       _createCost != 0;
            }
        }
        #endregion

        #endregion
        #endregion

        #region Methods
        #region Is...
        #region IsTrigger()
        /// <summary>
        /// Case-sensitive substring tests on ModuleType, which is null when the JSON lacks the
        /// module type key; Contains then throws NullReferenceException.
        /// </summary>
        public bool IsTrigger()
        {
            return ModuleType.Contains ("trigger");
        }
        #endregion

        #region IsSupply()
        public bool IsSupply()
        {
            return ModuleType.Contains ("supply");
        }
        #endregion

        #region IsEnergy()
        /// <summary>
        /// Searches for the text of the TYPE_KEY_ENERGY constant, the same constant Init uses as
        /// the JSON key for energy.
        /// </summary>
        public bool IsEnergy()
        {
            return ModuleType.Contains(TYPE_KEY_ENERGY);
        }
        #endregion
        #endregion

        #region Clone()
        /// <summary>
        /// Copies field by field, so reference-typed values such as ResponseJson and the
        /// SkillDescription are shared between the original and the clone rather than duplicated.
        /// </summary>
        public HeroSkill Clone()
        {
            HeroSkill result = new HeroSkill();

            result.ResponseJson = ResponseJson;
            result._quality = _quality;
            result._skillDescription = _skillDescription;
            result._active = _active;
            result._mana = _mana;
            result._isStandalone = _isStandalone;
            result._type = _type;
            result._createCost = _createCost;
            result._disenchantCost = _disenchantCost;
            result._idDescription = _idDescription;
            result._energy = _energy;
            result._isPassive = _isPassive;
            result._faction = _faction;
            result._quality = _quality;
            result._moduleType = ModuleType;
            result._healthDelta = _healthDelta;
            result._id = _id;

            return result;
        }
        #endregion
        #endregion

        #region ICard implementation
        public bool IsSpell
        {
           get { return false; }
        }

        public bool IsHeroSkill
        {
            get { return true; }
        }

        /// <summary>
        /// The ICard text members have no per-skill data, so they report empty strings.
        /// </summary>
        public string CardType
        {
            get { return string.Empty; }
        }

        public string CardTypeTranslated
        {
            get { return string.Empty; }
        }

        public string Group
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Reads from the resolved description, with the same requirement on Init as Description.
        /// </summary>
        public string Name
        {
            get { return _skillDescription.Name; }
        }

        /// <summary>
        /// Plain storage that nothing in this class sets; ownership counts come from
        /// CountInUserCollection instead.
        /// </summary>
        public int Count { get; set; }

        public int MaxCount
        {
            get { return 1; }
        }

        /// <summary>
        /// Looks up the shared list again on every read, so it reflects whatever is currently
        /// registered under "out.myheroskills".
        /// </summary>
        public IPlayerCardCollectionInfo CollectionInfo
        {
            get 
            { 
                HeroSkillsList ug = (HeroSkillsList)Engine.SimpleSingleton<GlobalManager>.Instance.Requests["out.myheroskills"];
                return ug; 
            }
        }
        #endregion

        #region Methods implementation
        /// <summary>
        /// base.Init runs first, then the fields are read in order; the ones the description lookup
        /// depends on come before it.
        /// </summary>
        public override Interfaces.IResponse Init(JSONObject json)
        {
            base.Init(json);
            json.GetField(ref _id, TYPE_KEY_ID, s =>
                {
                    _id = null;
                });
            json.GetField(ref _healthDelta, TYPE_KEY_HEALTH_DELTA, s =>
                {
                    _healthDelta = 0;
                });
            json.GetField(ref _idDescription, "uniquestringid", s =>
            {
                _idDescription = null;
            });
            json.GetField(ref _mana, TYPE_KEY_MANA, s =>
            {
                _mana = 0;
            });
            json.GetField(ref _energy, TYPE_KEY_ENERGY, s =>
            {
                _energy = 0;
            });
            json.GetField(ref _active, TYPE_KEY_ACTIVE, s =>
            {
                _active = false;
            });
            json.GetField(ref _faction, TYPE_KEY_FACTION, s =>
            {
                _faction = null;
            });
            json.GetField(ref _isPassive, TYPE_KEY_PASSIVE, s =>
            {
                _isPassive = false;
            });
            json.GetField(ref _isStandalone, TYPE_KEY_STANDALONE, s =>
            {
                _isStandalone = true;
            });
            json.GetField(ref _quality, TYPE_KEY_QUALITY, s =>
            {
                _quality = null;
            });
            json.GetField(ref _moduleType, TYPE_KEY_MODULE_TYPE, s =>
            {
                _moduleType = null;
            });
            json.GetField(ref _disenchantCost, TYPE_KEY_DISENCHANT_COST, s =>
            {
                _disenchantCost = 0;
            });
            json.GetField(ref _createCost, TYPE_KEY_CREATE_COST, s =>
            {
                _createCost = 0;
            });

            // A JSON null targets value leaves TargetsList null rather than empty. Otherwise each
            // array element's str is appended in array order.
            JSONObject json_targets = json [TYPE_KEY_TARGETS];
            if (!json_targets.IsNull)
            {
                _targetsList = new List<string>();
                for (int i = 0; i < json_targets.Count; ++i)
                {
                    TargetsList.Add(json_targets[i].str);
                }
            }
            else
            {
                _targetsList = null;
            }

            // Must come after _idDescription has been read, because StringId is the lookup key.
            _skillDescription = AvailableSkills.Instance.FindSkillById(StringId);

            json.GetField(ref _type, TYPE_KEY_TYPE, s =>
            {
                _type = null;
            });                
            return this;
        }

        /// <summary>
        /// Returns an empty instance for Init to fill.
        /// </summary>
        public override Interfaces.IResponse CreateInstance()
        {
            return new HeroSkill();
        }

        /// <summary>
        /// Hero skills need no action once parsed.
        /// </summary>
        public override void Perfom()
        {}
        #endregion
    }
}
