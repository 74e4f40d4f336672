/*
 * Parses a JSON array into Deck objects, one per element, each built through the deck factory
 * registered in GlobalManager.Instance.Requests and kept in array order.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
    public class DeckList : BaseResponse
    {
        public List<Deck> DecksList;

        public DeckList()
        {            
            DecksList = new List<Deck>();
        }

        /// <summary>
        /// An empty array leaves DecksList unchanged. The list is only ever appended to, so decks
        /// from earlier Init calls stay in it.
        /// </summary>
        public override IResponse Init(JSONObject json)
        {
            for (int i = 0; i < json.Count; i++)
            {
                var item = (Deck)GlobalManager.Instance.Requests[TYPE_KEY_DECK].Create(json[i], false);
                DecksList.Add(item);
            }
            json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);         
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new DeckList();
        }

        public override void Perfom()
        {}
    }
}
