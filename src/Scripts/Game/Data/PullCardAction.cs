/*
 * Represents a server action in which one side draws cards. Init builds the drawn cards through
 * the global request registry's factory for the cards key, then reads the count, the receiving
 * side and the remaining deck size. Perfom first hands all four values to the game manager. It
 * then records each drawn card in match statistics, together with the local hero's and the
 * opponent's HP stats.
 */
namespace Assets.Scripts.Game.Data
{
    using System.Collections.Generic;
    using Assets.Scripts.Analytics;
    using Assets.Scripts.Game.Interfaces;

    public class PullCardAction : GameAction
    {
        private CardsList _cards;

        private int _count;

        /// <summary>
        /// Read from the JSON key "n". It is passed as the receiving side and used as the player
        /// index in the description.
        /// </summary>
        private int _sideTo;

        private int _deckSize;

        public List<Card> Cards
        {
            get { return _cards.List; }
        }

        public override IResponse Init(JSONObject json)
        {
            var cardsObj = json[TYPE_KEY_CARDS];
            // When the cards node is absent or JSON null, _cards stays null, and Perfom skips the
            // per-card statistics loop.
            if (null != cardsObj && !cardsObj.IsNull)
            {
                _cards = (CardsList)Engine.SimpleSingleton<GlobalManager>.Instance.Requests[TYPE_KEY_CARDS].Create(cardsObj, false);
            }

            json.GetField(ref _count, TYPE_KEY_COUNT, s => _count = 0);
            json.GetField(ref _sideTo, "n", s => _sideTo = 0);
            json.GetField(ref _deckSize, TYPE_KEY_CARDS_IN_DECK, s => _deckSize = 0);
            json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new PullCardAction();
        }

        public override void Perfom()
        {
            Assets.Scripts.Engine.NoSingleton<GameManager>.Instance.OnPullCard(_cards, _sideTo, _deckSize, _count);
            if (_cards != null)
            {
                foreach (var card in _cards.List)
                    {
                    // The opponent's index is 1 - PlayerIndex, which assumes two heroes at indices
                    // 0 and 1. For example, PlayerIndex 1 compares against hero 0.
                    MatchStatistics.Instance.PullCard(card, Assets.Scripts.Engine.NoSingleton<GameManager>.Instance.BoardState.Heroes[Assets.Scripts.Engine.NoSingleton<GameManager>.Instance.PlayerIndex].HpStat, Assets.Scripts.Engine.NoSingleton<GameManager>.Instance.BoardState.Heroes[1 - Assets.Scripts.Engine.NoSingleton<GameManager>.Instance.PlayerIndex].HpStat);
                    }
            }
        }

        public override string GetDescription()
        {
            return GetPlayerDescription(_sideTo) + " got " + _count + " cards: " + _cards;
        }

        public override float GetTime()
        {
            // The base duration of 1 is multiplied by the manager's TimeScaler, so a scaler of 0.5
            // yields 0.5.
            return 1 * Assets.Scripts.Engine.NoSingleton<GameManager>.Instance.TimeScaler;
        }
    }
}
