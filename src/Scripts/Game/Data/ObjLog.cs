/*
 * Holds one object's part in a log entry: the game object involved, built from JSON by a factory
 * chosen through the object's own type field, plus its health, damage, heal, destroyed and
 * tactic-hit values. LogAction creates these for its subject and results, and the history views
 * read them back through IsTactic, IsHero and UniqueId.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.History;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
    public class ObjLog : GameAction
    {
        private BaseResponse _object;
        private int _health;
        private int _maxHealth;
        private int _damage;
        private int _actualDamage;
        private int _actualHeal;
        private bool _destroyed;
        private bool _tacticHit;

        public ObjLog()
        {
        }

        /// <summary>
        /// Used by LogAction when the entry names a hero skill; all numeric and flag fields stay at
        /// their defaults.
        /// </summary>
        public ObjLog(HeroSkill skill)
        {
            _object = skill;
        }

        public bool IsTactic
        {
            get
            {
                // Only a Card whose IsSpell is true counts as a tactic; a null subject or any
                // other type gives false.
                if (Subject != null)
                    if (Subject is Card && (Subject as Card).IsSpell)
                        return true;
                return false;
            }
        }

        public bool IsHero { get { return Subject != null && Subject is HeroUnit; } }

        public string UniqueId
        {
            get
            {
                // The type checks run in this order and the first match wins; a Unit reports its
                // Card's StringId, a HeroUnit its BotId, and a null or unlisted subject gives an
                // empty string.
                if (Subject != null)
                {
                    if (Subject is Card)
                    {                                                         
                        return (Subject as Card).StringId;
                    }

                    if (Subject is Unit)
                    {
                        return (Subject as Unit).Card.StringId;
                    }

                    if (Subject is HeroUnit)
                    {
                        return (Subject as HeroUnit).BotId;
                    }

                    if (Subject is HeroSkill)
                    {
                        return (Subject as HeroSkill).StringId;
                    }
                }

                return string.Empty;
            }
        }

        public int MaxHealth {get { return _maxHealth; } set { _maxHealth = value; } }
        public int Health { get { return _health; } set { _health = value; }}
        public int Damage { get { return _damage; } set { _damage = value; } }
        public int ActualDamage { get { return _actualDamage; } set { _actualDamage = value; } }
        public int ActualHeal { get { return _actualHeal; } set { _actualHeal = value; } }
        public bool Destroyed { get { return _destroyed; } set { _destroyed = value; } }
        public bool TacticHit { get { return _tacticHit; } set { _tacticHit = value; } }

        public BaseResponse Subject { get { return _object; } set { _object = value; } }

        public override IResponse Init(JSONObject json)
        {
            json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);

            if (json.HasField(TYPE_KEY_OBJECT))
            {
                // The nested object's own type field picks the entry in GlobalManager's request
                // table, so that type must name a registered factory.
                Subject = (BaseResponse)GlobalManager.Instance.Requests[json[TYPE_KEY_OBJECT][TYPE_KEY_TYPE].str].Create(json[TYPE_KEY_OBJECT]);
            }

            // A field absent from the JSON resets its value to 0 or false instead of keeping an
            // earlier one.
            json.GetField(ref _health, TYPE_KEY_HEALTH, s => _health = 0);
            json.GetField(ref _maxHealth, TYPE_KEY_HEALTH_MAX, s => _maxHealth = 0);
            json.GetField(ref _actualDamage, TYPE_KEY_ACTUAL_DAMAGE, s => _actualDamage = 0);
            json.GetField(ref _actualHeal, TYPE_KEY_ACTUAL_HEAL, s => _actualHeal = 0);
            json.GetField(ref _damage, TYPE_KEY_DAMAGE, s => _damage = 0);
            json.GetField(ref _destroyed, TYPE_KEY_DESTROYED, s => _destroyed = false);
            json.GetField(ref _tacticHit, TYPE_KEY_TACTIC_HIT, s => _tacticHit = false);

            return this;
        }

        public override IResponse CreateInstance()
        {
            return new ObjLog();
        }

        /// <summary>
        /// Does nothing; ObjLog is only data, and showing a log entry goes through
        /// LogAction.Perfom.
        /// </summary>
        public override void Perfom()
        {
        }
    }
}
