/*
 * A board unit built from JSON: id, damage, health and maximum health, sleep state, attack count,
 * its card, effects and glossary keys. The card and each effect are created through the "card" and
 * "effect" prototypes in the global Requests registry. Effects feed the status rows for a rolldown
 * panel, and the card's start effects feed up to four glossary entries. CreateFromCard produces
 * the JSON shape Init reads for a fresh unit, and ApStat and HpStat let IStatsChanger code write
 * damage and health directly.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
    public class Unit : BaseResponse, IStatsChanger
    {
        private string _id;

        private int _damage;
        private int _health;
        private int _healthMax;
        private int _attacksCount;

        private bool _sleep;

        private Card _card;

        /// <summary>
        /// Init appends to these lists without clearing them, so initializing the same instance
        /// twice accumulates entries.
        /// </summary>
        private readonly List<Effect> effectsList = new List<Effect>();
        private readonly List<string> glossary = new List<string>();

        public bool Sleep
        {
            get { return _sleep; }
            set { _sleep = value; }
        }

        public string Name
        {
            get { return _card.Name; }
        }

        public int Health
        {
            get { return _health; }
        }

        public int Damage
        {
            get { return _damage; }
        }

        public bool IsActive
        {
            // Evaluated on every access by asking the shared "variants" response whether it holds
            // any action for this unit's id.
            get { return ((Variants)SimpleSingleton<GlobalManager>.Instance.Requests["variants"]).HasAnyActions(_id); }
        }

        public int AttacksCount
        {
            get { return _attacksCount; }
            set { _attacksCount = value; }
        }

        public Card Card
        {
            get { return _card; }
        }

        public string Id
        {
            get { return _id; }
        }

        public string ParentId
        {
            // Uses the card's ParentId when it is non-empty, otherwise the card's own Id, and an
            // empty string when there is no card.
            get { return _card != null ? !string.IsNullOrEmpty(_card.ParentId) ? _card.ParentId : _card.Id : string.Empty; }
        }

        public int HealthMax
        {
            get { return _healthMax; }
        }

        public List<Effect> EffectsList
        {
            get { return effectsList; }
        }

        public List<string> GlossaryList
        {
            get { return glossary; }
        }

        public bool ContainsEffect(string e)
        {
            foreach (Effect ef in EffectsList)
                if (ef.Tag.ToLower() == e.ToLower()) return true;
            return false;
        }

        public List<RolldownPanel.RolldownPanelItem> GetStatus()
        {
            var itemsList = new List<RolldownPanel.RolldownPanelItem>();
            foreach (Effect effect in EffectsList)
            {
                var item = new RolldownPanel.RolldownPanelItem();
                // Effects that are null or have no description produce no row; a non-empty Source
                // becomes the row's additive description.
                if (!effect.IsNull && !string.IsNullOrEmpty(effect.Description))
                {
                    item.Description = effect.Description;
                    if (!string.IsNullOrEmpty(effect.Source))
                        item.AdditiveDescription = effect.Source;
                    item.Tag = effect.Tag;
                    itemsList.Add(item);
                }
            }
            return itemsList;
        }

        public Cards.Glossary.GlossaryItemDescription[] GetGlossary()
        {
            // Start effects without glossary text are skipped and do not count towards the cap;
            // with six start effects where the second has no text, the result is the first, third,
            // fourth and fifth.
            var maxCount = 4;
            var glossaryCount = 0;
            var effects = new List<Cards.Glossary.GlossaryItemDescription>();

            foreach (var eff in _card.CompressedCard.StartEffects)
            {
                string rules = UnitySingleton<Glossary>.Instance.EffectWithKey(eff);
                if (string.IsNullOrEmpty(rules))
                {
                    continue;
                }
                effects.Add(new Cards.Glossary.GlossaryItemDescription(eff, rules));
                glossaryCount++;
                if (glossaryCount >= maxCount)
                    break;
            }
            return effects.ToArray();
        }

        public override IResponse Init(JSONObject json)
        {
            json.GetField(ref _id, TYPE_KEY_ID, delegate(string s) { _id = null; });
            json.GetField(ref _health, TYPE_KEY_HEALTH, delegate { _health = 0; });
            json.GetField(ref _healthMax, TYPE_KEY_HEALTH_MAX, delegate { _healthMax = 0; });
            json.GetField(ref _damage, TYPE_KEY_DAMAGE, delegate { _damage = 0; });
            json.GetField(ref _sleep, TYPE_KEY_SLEEP, delegate { _sleep = false; });
            // A missing attack-count key defaults to one attack, not zero.
            json.GetField(ref _attacksCount, TYPE_KEY_CAN_ATTACK, delegate { _attacksCount = 1; });
            // The nested "card" object is turned into a Card by the registry's "card" prototype,
            // and Name, ParentId, GetGlossary and ToString all read from it.
            _card = (Card)SimpleSingleton<GlobalManager>.Instance.Requests["card"].Create(json["card"], false);

            JSONObject effectsJsonList = json[TYPE_KEY_EFFECTS];
            for (int i = 0; i < effectsJsonList.Count; i++)
                effectsList.Add((Effect)SimpleSingleton<GlobalManager>.Instance.Requests["effect"].Create(effectsJsonList[i], false));

            JSONObject glossaryJsonList = json[TYPE_KEY_GLOSSARY];
            for (int i = 0; i < glossaryJsonList.Count; i++)
                glossary.Add(glossaryJsonList[i].str);

            json.GetField(ref _type, TYPE_KEY_TYPE, delegate { _type = null; });
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new Unit();
        }

        public override void Perfom()
        {
            //empty implement
        }

        public override string ToString()
        {
            return _card.Name + " (Unit)";
        }

        public static JSONObject CreateFromCard(JSONObject card, string id)
        {
            JSONObject result = new JSONObject();
            // Attack and health come from the AvailableCards catalogue entry matching the card's
            // "uniquestringid", not from the card JSON itself.
            CompressedCard compressedCard = AvailableCards.Instance.FindCardById(card["uniquestringid"].str);

            result.AddField("card", card);
            result.AddField(TYPE_KEY_DAMAGE, compressedCard.Attack);
            result.AddField(TYPE_KEY_HEALTH, compressedCard.Health);
            // A new unit starts at full health, asleep, inactive, and with empty effect and
            // glossary lists.
            result.AddField(TYPE_KEY_HEALTH_MAX, compressedCard.Health);
            result.AddField(TYPE_KEY_ACTIVE, false);
            result.AddField(TYPE_KEY_TYPE, TYPE_KEY_UNIT);
            result.AddField(TYPE_KEY_EFFECTS, new JSONObject());
            result.AddField(TYPE_KEY_GLOSSARY, new JSONObject());
            result.AddField(TYPE_KEY_ID, id);
            result.AddField(TYPE_KEY_SLEEP, true);

            return result;
        }

        /// <summary>
        /// The stats interface maps attack points onto Damage and hit points onto Health, so writes
        /// through it change what those properties return.
        /// </summary>
        public int ApStat
        {
            get { return _damage; }
            set { _damage = value; }
        }

        public int HpStat
        {
            get { return _health; }
            set { _health = value; }
        }
    }
}
