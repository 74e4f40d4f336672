/*
 * Keeps a deck's cards as stacks: one CompressedCard per distinct StringId, with Count holding the
 * number of copies. Adding and removing look up the stack by id, then grow, shrink, create or drop
 * it. Deck also reads and replaces the public _cardsList directly.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
    public class DeckCardsList : BaseResponse
    {
        public List<CompressedCard> _cardsList;

        public DeckCardsList()
        {            
            _cardsList = new List<CompressedCard>();
        }

        public override IResponse Init(JSONObject json)
        {
            // Every card is given Count 1 on its first sighting; later entries with the same id
            // add one to that stack's Count.
            for (int i = 0; i < json.Count; i++)
            {
                var item = (CompressedCard)GlobalManager.Instance.Requests["compressedcard"].Create(json[i], false);
                if (CheckCard(item.StringId) == -1)
                {
                    item.Count += 1;
                    _cardsList.Add(item);
                }
                else
                {
                    _cardsList[CheckCard(item.StringId)].Count += 1;
                }
            }
            json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);         
            return this;
        }

        /// <summary>
        /// The card must be present; a missing id gives index -1 and the indexer throws. A stack at
        /// Count 1 is removed instead of being lowered to 0.
        /// </summary>
        public void RemoveCard(CompressedCard card)
        {
            int c = CheckCard(card.StringId);
            if (_cardsList[c].Count > 1)
            {
                _cardsList[CheckCard(card.StringId)].Count -= 1;
            }
            else
            {
                _cardsList.RemoveAt(c);
            }
        }

        /// <summary>
        /// With additionalCheck true, a new card needs CountInUserCollection above 0, and an
        /// existing stack grows only while it is under both MaxCount and the owned count. With
        /// false, every limit is skipped. Example: a stack at 1 with MaxCount 2 and 1 owned stays
        /// at 1 when checked.
        /// </summary>
        public void AddCard(CompressedCard card, bool additionalCheck)
        {
            if (CheckCard(card.StringId) == -1)
            {
                if (card.CountInUserCollection > 0 || !additionalCheck)
                {
                    var c = card.Clone();
                    c.Count += 1;
                    _cardsList.Add(c);
                }
            }
            else
            {
                if (!additionalCheck || ((_cardsList[CheckCard(card.StringId)].Count < card.MaxCount) &&
                    (_cardsList[CheckCard(card.StringId)].Count < card.CountInUserCollection)))
                {
                    _cardsList[CheckCard(card.StringId)].Count += 1;
                }
            }
        }

        /// <summary>
        /// True only when the stack exists and its Count equals MaxCount exactly. A Count above
        /// MaxCount, which unchecked adds can reach, returns false.
        /// </summary>
        public bool CheckLimit(CompressedCard card)
        {
            if (CheckCard(card.StringId) != -1 && _cardsList[CheckCard(card.StringId)].Count == card.MaxCount)
            {
                return true;
            }
            return false;
        }

        public bool CheckIsInDeck(CompressedCard card)
        {
            if (CheckCard(card.StringId) != -1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Index of the first stack with this StringId, or -1 when there is none.
        /// </summary>
        int CheckCard(string name)
        {
            for (int i = 0; i < _cardsList.Count; i++)
            {
                if (_cardsList[i].StringId == name)
                    return i;
            }
            return -1;
        }

        public override IResponse CreateInstance()
        {
            return new DeckCardsList();
        }

        public override void Perfom()
        {}
    }
}
