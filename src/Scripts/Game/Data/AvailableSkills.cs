/*
 * Holds the skill descriptions from a server response, each built through the "availableskill"
 * request. When an id is unknown, the lookup returns a shared placeholder description instead of
 * null. The constructor stores the object in the static instance.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Serialization;

namespace Assets.Scripts.Game.Data
{
    public class AvailableSkills : BaseResponse
    {
        private static AvailableSkills _instance;
        private List<SkillDescription> _skillsList = new List<SkillDescription>();
        /// <summary>
        /// One placeholder object is created per instance and returned for every failed lookup.
        /// </summary>
        private SkillDescription _nullSkillDescription = SkillDescription.CreateNullSkillDescription();
        private bool _isLoaded;

        public AvailableSkills()
        {
            _instance = this;
        }

        public static AvailableSkills Instance
        {
            get { return _instance; }
        }

        public SkillDescription FindSkillById(string uid)
        {
            // Linear search that takes the first description with a matching Id.
            SkillDescription d = _skillsList.Find(sk => sk.Id == uid);

            if (d == null)
            {
                return _nullSkillDescription;
            }

            return d;
        }

        public override IResponse Init(JSONObject json)
        {
            _isLoaded = true;
            JSONObject jsonSkills = json[TYPE_KEY_SKILLS];
            // Appends without clearing, so a second Init on the same object keeps the earlier
            // entries.
            for (int i = 0; i < jsonSkills.Count; i++)
            {
                _skillsList.Add((SkillDescription) GlobalManager.Instance.Requests["availableskill"].Create(jsonSkills[i], false));
            }

            json.GetField(ref _type, TYPE_KEY_TYPE, (s) => { _type = null; });
            ResponseJson = json;
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new AvailableSkills();
        }


        public override void Perfom()
        {
        }
    }
}
