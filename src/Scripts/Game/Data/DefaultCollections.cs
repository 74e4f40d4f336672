/*
 * Receives the default deck set and its version from the server, building the decks through the
 * registered deck-list factory. Perfom stamps the stored JSON with the version from the
 * authorization response. It then saves the JSON text to CustomPlayerPrefs under
 * "out.defaultcollections".
 */
using System.Collections.Generic;
using Assets.Scripts.Serialization;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
    public class DefaultCollections : BaseResponse
    {
        private string _version = null;
        private DeckList _deckList = new DeckList();

        public DefaultCollections()
        {}

        public string Version
        {
            get
            {
                return _version;
            }
        }

        public List<Deck> DeckList
        {
            get
            {
                return _deckList.DecksList;
            }
        }

        /// <summary>
        /// A missing version becomes null. ResponseJson keeps the raw JSON, which Perfom later
        /// stores.
        /// </summary>
        public override IResponse Init(JSONObject json)
        {
            var decksJsonArr = json[TYPE_KEY_DECKS];
            _deckList = (DeckList)GlobalManager.Instance.Requests[TYPE_KEY_DECKS].Create(decksJsonArr, false);
            
            json.GetField(ref _version, "version", s => _version = null);
            
            json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);         
            ResponseJson = json;
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new DefaultCollections();
        }

        /// <summary>
        /// Reads Version from the "out.authorization" response and adds it to ResponseJson before
        /// the whole object is saved as a string.
        /// </summary>
        public override void Perfom()
        {
            var authResponse = (LobbyAuthorization)GlobalManager.Instance.Requests["out.authorization"];
            ResponseJson.AddField("version", authResponse.Version);
            CustomPlayerPrefs.SetString("out.defaultcollections", ResponseJson.ToString());
            CustomPlayerPrefs.Save();
        }
    }

}
