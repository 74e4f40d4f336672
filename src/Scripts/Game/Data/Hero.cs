/*
 * Describes a hero the player owns, combining progress read from the message with static data from
 * the hero catalogue. Init reads the unique id, faction, experience values and a fractional level,
 * builds the skill through the "heroskill" factory, and then looks the hero up by its unique id.
 * Name, KeyAbility, GameFocus and StringId read from that catalogue entry, and Perfom does
 * nothing.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
    public class Hero : BaseResponse
    {
        private string _uniqueId;
        private string _faction;
        private int _exp;
        private int _curExp;
        private double _level;
        private HeroSkill _skill;
        private CompressedHero _hero;

        public Hero()
        {
        }

        public string Faction
        {
            get { return _faction; }
        }

        public string FactionName
        {
            get
            {
                // Translates the faction key as it is, without changing letter case.
                return Localization.LocalizationHelper.GetString(_faction, CaseTranslator.Case.AsIs);
            }
        }

        public string Name
        {
            get { return _hero.Name; }
        }

        public string KeyAbility
        {
            get
            {
                return _hero.KeyAbility;
            }
        }

        public string GameFocus
        {
            get
            {
                return _hero.GameFocus;
            }
        }
        public string StringId
        {
            get
            {
                return _hero.Id;
            }
        }

        public HeroSkill Skill
        {
            get
            {
                return _skill;
            }
        }

        public int CurExp
        {
            get
            {
                return _curExp;
            }
            set
            {
                _curExp = value;
            }
        }

        public int Exp
        {
            get { return _exp; }
            set { _exp = value; }
        }

        /// <summary>
        /// Holds level and progress in one number: Level takes the integer part and ExpOnLevel
        /// takes the fractional part.
        /// </summary>
        public double LevelWithExp
        {
            get { return _level; }
            set { _level = value; }
        }

        public int Level
        {
            get
            {
                // The cast truncates, so 3.75 gives level 3.
                return (int)_level;
            }
        }

        public float ExpOnLevel
        {
            get
            {
                // For a level value of 3.75 this gives 0.75.
                return (float)(_level - (int)_level);
            }
        }
        
        public string UniqueId
        {
            get { return _uniqueId; }
            set { _uniqueId = value; }
        }

        public override IResponse Init(JSONObject json)
        {
            json.GetField(ref _uniqueId, "uniquestringid", s => _uniqueId = null);
            json.GetField(ref _faction, TYPE_KEY_FACTION, s => _faction = null);
            json.GetField(ref _exp, TYPE_KEY_EXP, s => _exp = 0);
            json.GetField(ref _curExp, TYPE_KEY_CUR_EXP, s => _curExp = 0);
            json.GetField(ref _level, TYPE_KEY_LEVEL, s => _level = 0);
            _skill = (HeroSkill)GlobalManager.Instance.Requests["heroskill"].Create(json[TYPE_KEY_SKILL]);

            // This lookup needs _uniqueId, so it must come after the read above; the catalogue
            // entry backs Name, KeyAbility, GameFocus and StringId.
            _hero = PlayerHeroes.Instance.FindHeroById(_uniqueId);
            json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);

            return this;
        }

        public override IResponse CreateInstance()
        {
            return new Hero();
        }

        public override void Perfom()
        {
        }
    }
}
