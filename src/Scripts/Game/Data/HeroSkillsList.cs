/*
 * Keeps the player's owned count for each hero skill, keyed by the skill's string id. Init fills
 * CountInCollection from the available-skills object in the response, parses each value as an
 * integer, then clears InProgress. Perfom snapshots those counts into InitialCountInCollection.
 * HeroSkill reads counts through SkillsCount and can add zero entries to CountInCollection when
 * reading.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Game.Data
{
    public class HeroSkillsList : BaseResponse, IPlayerCardCollectionInfo
    {
        #region Fields
        #region Queries
        #region CountInCollection
        private Dictionary<string, int> _countInCollection;
        public Dictionary<string, int> CountInCollection
        {
            get { return _countInCollection; }
        }
        #endregion

        #region InitialCountInCollection
        private Dictionary<string, int> _initialCountInCollection;
        public Dictionary<string, int> InitialCountInCollection
        {
            get
            {
                return _initialCountInCollection;
            }
            set
            {
                _initialCountInCollection = value;
            }
        }
        #endregion

        #endregion
        #endregion

        #region Methods
        #region HeroSkillsList()
        public HeroSkillsList()
        {
            _countInCollection = new Dictionary<string, int>();
            InProgress = true;
            // Every construction overwrites the static Instance, so it refers to the most recently
            // created list, including ones made through CreateInstance.
            Instance = this;
        }
        #endregion
        #endregion

        public static HeroSkillsList Instance;

        #region Methods implementation
        public override Interfaces.IResponse Init(JSONObject json)
        {
            // Dictionary.Add throws on a key already present, and int.Parse throws on a
            // non-numeric value. Because the dictionary is not cleared, running Init twice on one
            // instance with the same keys throws.
            foreach (KeyValuePair<string, string> keyValuePair in json[TYPE_AVAILABLE_HERO_SKILLS].ToDictionary())
            {
                _countInCollection.Add(keyValuePair.Key, int.Parse(keyValuePair.Value));
            }
            // Cleared only after every entry has been parsed; an exception above leaves InProgress
            // true.
            InProgress = false;
            json.GetField(ref _type, TYPE_KEY_TYPE, s =>
            {
                _type = null;
            });                
            return this;
        }

        public override Interfaces.IResponse CreateInstance()
        {
            return new HeroSkillsList();
        }

        /// <summary>
        /// Makes a separate copy. If CountInCollection later changes an entry from 2 to 3, the
        /// snapshot still holds 2.
        /// </summary>
        public override void Perfom()
        {
            InitialCountInCollection = new Dictionary<string, int>();

            foreach (KeyValuePair<string, int> element in _countInCollection)
            {
                InitialCountInCollection[element.Key] = element.Value;
            }
        }
        #endregion

        #region SkillsCount
        /// <summary>
        /// A missing key yields 0 without inserting it, unlike the CountInUserCollection getter in
        /// HeroSkill.
        /// </summary>
        public int SkillsCount(string stringId)
        {
            if (!CountInCollection.ContainsKey(stringId)) return 0;
            return CountInCollection[stringId];
        }
        #endregion
    }
}
