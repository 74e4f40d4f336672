/*
 * Holds the hero skills from a server response and maps each faction to its base skill. Init
 * clears both collections and builds every skill through the "heroskill" request. It then resolves
 * the base skill ids against the list it has just built, so the two loops must run in that order.
 * The constructor stores the object in the static instance.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Serialization;

namespace Assets.Scripts.Game.Data
{
    public class AvailableHeroSkills : BaseResponse
    {
        private static AvailableHeroSkills _instance;
        private List<HeroSkill> _heroSkills = new List<HeroSkill>();
        /// <summary>
        /// Keyed by each skill's Faction exactly as stored, without lowercasing.
        /// </summary>
        private Dictionary<string, HeroSkill> _basicModules = new Dictionary<string, HeroSkill>();

        public AvailableHeroSkills()
        {
            _instance = this;
        }

        public static AvailableHeroSkills Instance
        {
            get { return _instance; }
        }

        public HeroSkill FindSkillById(string id)
        {
            // Linear search that returns the first match, or null.
            return _heroSkills.Find(p => p.StringId == id);
        }

        public List<HeroSkill> HeroSkills
        {
            get { return _heroSkills; }
        }

        public Dictionary<string, HeroSkill> BasicModules
        {
            get { return _basicModules; }
        }

        public override IResponse Init(JSONObject json)
        {
            _heroSkills.Clear();
            _basicModules.Clear();
            for (int i = 0; i < json[TYPE_AVAILABLE_HERO_SKILLS].Count; i++)
            {
                HeroSkills.Add((HeroSkill) GlobalManager.Instance.Requests["heroskill"].Create(json[TYPE_AVAILABLE_HERO_SKILLS][i], false));
            }

            // Every base id must be among the skills added above. Dictionary.Add throws
            // ArgumentException if two base skills share a faction.
            for (int i = 0; i < json[TYPE_BASE_HERO_SKILLS].Count; i++)
            {
                BasicModules.Add(FindSkillById(json[TYPE_BASE_HERO_SKILLS][i].str).Faction, FindSkillById(json[TYPE_BASE_HERO_SKILLS][i].str));
            }

            json.GetField(ref _type, TYPE_KEY_TYPE, (s) => { _type = null; });
            ResponseJson = json;
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new AvailableHeroSkills();
        }

        public override void Perfom()
        {
        }
    }
}
