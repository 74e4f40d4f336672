/*
 * Reads a top-level JSON array into a list of Hero objects, building each element through the
 * factory registered under TYPE_KEY_HERO, then reads the response type.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;

namespace Assets.Scripts.Game.Data
{
    public class HeroesList : BaseResponse
    {
        #region Fields
        #region Queries
        #region HeroesList
        /// <summary>
        /// A public field filled by Init. Entries are appended without clearing, so a second Init
        /// on the same instance adds to the earlier heroes.
        /// </summary>
        public List<Hero> _heroesList;
        #endregion
        #endregion
        #endregion

        #region Methods
        #region HeroesList()
        public HeroesList()
        {
            _heroesList = new List<Hero>();
        }
        #endregion
        #endregion

        #region Methods implementation
        public override Interfaces.IResponse Init(JSONObject json)
        {
            // The response itself is treated as the array; Count and the indexer run on the root
            // JSON object.
            for (int i = 0; i < json.Count; ++i)
            {
                _heroesList.Add((Hero) SimpleSingleton<GlobalManager>.Instance.Requests[TYPE_KEY_HERO].Create(json [i], false));
            }
            json.GetField(ref _type, TYPE_KEY_TYPE, s =>
            {
                _type = null;
            });                
            return this;
        }
        
        public override Interfaces.IResponse CreateInstance()
        {
            return new HeroesList();
        }
        
        public override void Perfom()
        {}
        #endregion
    }
}
