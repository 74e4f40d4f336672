/*
 * Parses a JSON array of full card objects into an ordered list and a lookup keyed by StringId.
 * Each element goes through the factory registered as "card", and a null result is skipped.
 * SortByMana reorders only the list.
 */
using System.Linq;
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
    public class CardsList : BaseResponse
    {
        private Dictionary<string, Card> _cardsDictionary = new Dictionary<string, Card>();
        private List<Card> _cardsList = new List<Card>();

        public CardsList() { }

        public Dictionary<string, Card> Dictionary { get { return _cardsDictionary; } }
        public List<Card> List { get { return _cardsList; } }

        public override IResponse Init(JSONObject json)
        {
            AvailableCards db = (AvailableCards)GlobalManager.Instance.Requests["out.availablecards"];
            for (int i = 0; i < json.Count; i++)
            {
                var card = (Card)GlobalManager.Instance.Requests["card"].Create(json[i], false);
                if (card == null)
                    continue;
                // When two cards share a StringId, the dictionary keeps the first one and the list
                // keeps every card, so List.Count can exceed Dictionary.Count.
                if (!_cardsDictionary.ContainsKey(card.StringId))
                    _cardsDictionary.Add(card.StringId, card);
                _cardsList.Add(card);
            }
            json.GetField(ref _type, TYPE_KEY_TYPE, delegate(string s) { _type = null; });
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new CardsList();
        }

        public void SortByMana()
        {
            // OrderBy is a stable sort, so cards with equal mana keep their parsing order. It
            // returns a new list, so references to List taken earlier do not see the new order.
            _cardsList = List.OrderBy(x => x.ManaCost).ToList();
        }

        public override void Perfom()
        {
        }
    }
}
