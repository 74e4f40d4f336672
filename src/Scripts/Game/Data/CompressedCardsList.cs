/*
 * Parses a JSON array where each element is either a plain id string or a full card object. An id
 * string is resolved against the shared catalogue under "out.availablecards". A card object is
 * parsed into a new CompressedCard. Cards go into an ordered list and a StringId lookup, and
 * SortByMana reorders only the list.
 */
using System.Linq;
using System.Collections.Generic;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
    public class CompressedCardsList : BaseResponse
    {
        private Dictionary<string, CompressedCard> _cardsDictionary = new Dictionary<string, CompressedCard>();
        private List<CompressedCard> _cardsList = new List<CompressedCard>();

        public CompressedCardsList()
        {
        }

        public Dictionary<string, CompressedCard> Dictionary { get { return _cardsDictionary; } }

        public List<CompressedCard> List { get { return _cardsList; } }

        public override IResponse Init(JSONObject json)
        {
            AvailableCards db = (AvailableCards)GlobalManager.Instance.Requests["out.availablecards"];
            json.GetField(ref _type, TYPE_KEY_TYPE, delegate(string s) { _type = null; });
            for (int i = 0; i < json.Count; i++)
            {
                CompressedCard card;
                if (json[i].IsString)
                    card = db.FindCardById(json[i].str);
                else
                    card = (CompressedCard)new CompressedCard().Create(json[i], false);

                // A null result from either path is skipped, so no null entries reach the list or
                // the dictionary.
                if (card == null)
                    continue;

                _cardsList.Add(card);
                // Duplicate StringIds keep the first card in the dictionary, while the list keeps
                // every occurrence.
                if (!_cardsDictionary.ContainsKey(card.StringId))
                    _cardsDictionary.Add(card.StringId, card);
            }
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new CompressedCardsList();
        }

        public void SortByMana()
        {
            _cardsList = List.OrderBy(x => x.ManaCost).ToList();
        }

        public override void Perfom()
        {
        }
    }
}
