/*
 * Reward that grants one card, identified by its unique string id, by adding it to the
 * available-cards collection and logging an analytics card reward. The description reads the
 * card's name through the Card property. That property resolves the id against the same registered
 * collection, so the id must match a card that the collection can find.
 */
using Assets.Scripts.Analytics;
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Localization;

namespace Assets.Scripts.Achievements
{
    public class CardReward : RewardResponse
    {
        private string _uid;

        public CardReward() { }
        /// <summary>
        /// Looks the card up again on every access instead of caching it, so the name reflects the
        /// collection's current data.
        /// </summary>
        private CompressedCard Card
        {
            get
            {
                var availableCards = GlobalManager.Instance.Requests["out.availablecards"] as AvailableCards;

                return  availableCards.FindCardById(_uid);
            }
        }

        protected override void AddReward()
        {
            var availableCards = GlobalManager.Instance.Requests["out.availablecards"] as AvailableCards;
            availableCards.AddCardToCollection(_uid);

            // Card rewards are logged with the card id as the item and a fixed count of 1.
            ConcreteAnalyticsEvents.Reward(ConcreteAnalyticsEvents.CARD_REWARD, _uid, 1, ConcreteAnalyticsEvents.ACHIEVEMENTS_SOURCE);
        }

        public override string GetHumanReadableDescription()
        {
            return SimpleSingleton<Strings>.Instance.GetString("card") + " " + Card.Name + string.Empty;
        }

        public override IResponse Init(JSONObject json)
        {
            base.Init(json);
            // If the field is missing, the id becomes null, and both the collection add and the
            // name lookup receive null.
            json.GetField(ref _uid, "uniquestringid", delegate(string s) { _uid = null; });
            return this;
        }
    }
}
