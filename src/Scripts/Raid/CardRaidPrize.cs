/*
 * A card prize read from a reply. Init reads the uid through the base class, then the card id and
 * the number of copies. Perfom adds them to the current raid map's bonus reward as a card table
 * with one entry.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Raid
{
    /// <summary>
    /// Copies of a card found on the raid map; the bonus reward adds them to the collection.
    /// </summary>
    public class CardRaidPrize : RaidPrize
    {
        private string _cardId;
        private int _count;

        public string CardId
        {
            get { return _cardId; }
        }

        public override IResponse Init(JSONObject json)
        {
            base.Init(json);
            // The fallbacks give a null id, which Perfom skips, and one copy.
            json.GetField(ref _cardId, TYPE_KEY_UNIQUE_STRING_ID, s => _cardId = null);
            json.GetField(ref _count, TYPE_KEY_COUNT, s => _count = 1);
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new CardRaidPrize();
        }

        public override string ToString()
        {
            // For 2 copies of card abc this gives "2 x abc".
            return _count + " x " + _cardId;
        }

        public override void Perfom()
        {
            // Nothing happens without a card id or without a current map.
            if (_cardId != null && SimpleSingleton<RaidManager>.Instance.Map != null)
            {
                var cards = new Dictionary<string, int> { { _cardId, _count } };
                SimpleSingleton<RaidManager>.Instance.Map.AddBonusReward(new RewardCollection(0, 0, 0, cards));
                SimpleSingleton<RaidManager>.Instance.Map = SimpleSingleton<RaidManager>.Instance.Map;
            }
        }

        public override string GetImageId()
        {
            return "card_ico";
        }

        public override int GetIntParam()
        {
            return _count;
        }
    }
}
