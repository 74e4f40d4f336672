/*
 * Holds deck and collection limits from the server and exposes the most recently constructed
 * instance through a static property.
 */
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
    public class Config : BaseResponse
    {
        public Config()
        {
            // Every construction, including through CreateInstance, replaces the static instance.
            // Instance therefore points at the newest Config even before its Init has run.
            _instance = this;
        }

        private int _minCardsInDeckCount;
        private int _maxCardsInDeckCount;
        /// <summary>
        /// The module limit is not read from JSON and stays 3.
        /// </summary>
        private int _maxModulesInDeckCount = 3;
        private int _maxDecksInCollectionCount;
        private static Config _instance;

        public int MinCardsInDeckCount { get { return _minCardsInDeckCount; } }

        public int MaxCardsInDeckCount { get { return _maxCardsInDeckCount; } }

        public int MaxModulesInDeckCount { get { return _maxModulesInDeckCount; } }

        public static Config Instance { get { return _instance; } }

        public int MaxDecksInCollectionCount { get { return _maxDecksInCollectionCount; } }

        public override IResponse Init(JSONObject json)
        {
            base.Init(json);
            json.GetField(ref _minCardsInDeckCount, TYPE_KEY_MIN_CARDS_IN_DECK, delegate(string s) { _minCardsInDeckCount = 0; });
            // Missing limits fall back to a minimum of 0 cards, a maximum of 40 cards and 15
            // decks.
            json.GetField(ref _maxCardsInDeckCount, TYPE_KEY_MAX_CARDS_IN_DECK, delegate(string s) { _maxCardsInDeckCount = 40; });
            json.GetField(ref _maxDecksInCollectionCount, TYPE_KEY_COLLECTION_LIMIT, delegate(string s) { _maxDecksInCollectionCount = 15; });
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new Config();
        }

        public override void Perfom()
        {
        }
    }
}
