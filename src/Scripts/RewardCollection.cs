/*
 * Collects reward amounts: scrap, credits, fleets, boosters, and a count of copies per card id,
 * plus victory, defeat and liberated-planet tallies. A collection can be built empty, from
 * explicit values, or from a server JSON object in which missing fields count as zero. Plus merges
 * one collection into another. AddRewards applies the collection to game state: it adds the cards,
 * puts the fleets on the raid map and adds the boosters, then reports everything to analytics.
 * AddRewardsAnimations only queues the UI items that show the gains.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Analytics;
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.UserStateModification;
using Assets.Scripts.Raid;
using UnityEngine;

namespace Assets.Scripts {
    public class RewardCollection {
        private int _boosterReward;
        private int _scrapReward;
        private int _creditsReward;
        private int _fleets;
        private int _defeats;
        private int _liberatedPlanets;
        private int _victories;
        /// <summary>
        /// Maps a card or hero-skill id to the number of copies awarded.
        /// </summary>
        private Dictionary<string, int> _cardRewards = new Dictionary<string, int>();

        public RewardCollection() {
        }

        /// <summary>
        /// Boosters and the battle tallies stay 0. A non-null cards dictionary is kept by
        /// reference, so a later Plus on this collection also changes the caller's dictionary.
        /// </summary>
        public RewardCollection(int scrap, int credits, int fleets, Dictionary<string, int> cards) {
            this._scrapReward = scrap;
            this._creditsReward = credits;
            this._fleets = fleets;
            if (cards != null) {
                this._cardRewards = cards;
            }
        }

        /// <summary>
        /// A null object gives a collection where every amount is zero.
        /// </summary>
        public RewardCollection(JSONObject rewards) {
            // "credits" wins over "money": {"credits":5,"money":9} gives 5 credits, and
            // {"money":9} alone gives 9.
            if (rewards != null && rewards.HasField("credits")) {
                // JSON numbers are floats, and the int cast drops the fraction, so 2.7 becomes 2.
                this._creditsReward = (int)rewards["credits"].n;
            } 
            else if (rewards != null && rewards.HasField("money")) {
                this._creditsReward = (int)rewards["money"].n;
            } 
            else {
                this._creditsReward = 0;
            }
            this._boosterReward = rewards == null || !rewards.HasField("boosters") ? 0 : (int)rewards["boosters"].n;
            this._scrapReward = rewards == null || !rewards.HasField("scrap") ? 0 : (int)rewards["scrap"].n;
            this._victories = rewards == null || !rewards.HasField("victories") ? 0 : (int)rewards["victories"].n;
            this._defeats = rewards == null || !rewards.HasField("defeats") ? 0 : (int)rewards["defeats"].n;
            this._liberatedPlanets = rewards == null || !rewards.HasField("liberated_planets") ? 0 : (int)rewards["liberated_planets"].n;
            if (rewards != null && rewards.HasField("cards")) {
                foreach (string card in rewards["cards"].keys) {
                    this._cardRewards.Add(card, (int)rewards["cards"][card].n);
                }
            }
        }

        public int GetCreditsReward() {
            return _creditsReward;
        }

        public int GetBoostersReward() {
            return _boosterReward;
        }

        public int GetCardsCount() {
            // Counts copies, not distinct cards: {"a":2,"b":3} gives 5.
            return _cardRewards.Sum(cardReward => cardReward.Value);
        }

        public int GetScrapReward() {
            return _scrapReward;
        }

        public int GetFleetsReward() {
            return _fleets;
        }

        public int Victories {
            get {
                return _victories;
            }
        }

        public int Defeats {
            get {
                return _defeats;
            }
        }

        public int LiberatedPlanets {
            get {
                return _liberatedPlanets;
            }
        }

        public int VisibleLiberatedPlanets {
            get {
                // One less than LiberatedPlanets, never below zero: 3 gives 2, and both 1 and 0
                // give 0.
                return Mathf.Max(LiberatedPlanets - 1, 0);
            }
        }

        public Dictionary<string, int> CardRewards {
            get {
                return _cardRewards;
            }
        }

        /// <summary>
        /// Cards are added first, then the fleets go onto the map if one exists, then everything is
        /// reported to analytics, and the boosters are added last. Credits and scrap are not added
        /// to any balance here; they only reach the analytics calls.
        /// </summary>
        public void AddRewards(string source) {
            AvailableCards availableCards = (AvailableCards)SimpleSingleton<GlobalManager>.Instance.Requests["out.availablecards"];
            foreach (KeyValuePair<string, int> cardReward in _cardRewards) {
                for (int index = 0; index < cardReward.Value; index++) {
                    // Cards are added one copy per call, so a count of 3 makes three AddOneCard
                    // calls.
                    availableCards.AddOneCard(cardReward.Key);
                }
            }
            if (SimpleSingleton<RaidManager>.Instance.Map != null) {
                // The fleets are added to the map, and the map is then assigned back so the change
                // goes through the RaidManager's Map setter.
                SimpleSingleton<RaidManager>.Instance.Map.Fleets += _fleets;
                SimpleSingleton<RaidManager>.Instance.Map = SimpleSingleton<RaidManager>.Instance.Map;
            }
            AddToStatistics(source);
            if (_boosterReward > 0) {
                UserState userState = (UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"];
                userState.BoostersCount += _boosterReward; 
            }
        }

        /// <summary>
        /// Adds the other collection into this one and leaves the other unchanged. Scrap of 5 plus
        /// 3 gives 8. Card counts add up per id, and ids found only in the other collection are
        /// inserted.
        /// </summary>
        public void Plus(RewardCollection collection) {
            this._scrapReward += collection._scrapReward;
            this._creditsReward += collection._creditsReward;
            this._fleets += collection._fleets;
            this._boosterReward += collection._boosterReward;
            this._defeats += collection._defeats;
            this._liberatedPlanets += collection._liberatedPlanets;
            this._victories += collection._victories;
            foreach (KeyValuePair<string, int> cardReward in collection._cardRewards) {
                if (_cardRewards.ContainsKey(cardReward.Key)) {
                    _cardRewards[cardReward.Key] += cardReward.Value;
                }
                else {
                    _cardRewards.Add(cardReward.Key, cardReward.Value);
                }
            }
        }

        public override string ToString() {
            return string.Concat("Scrap: ", GetScrapReward(), ", Credits: ", GetCreditsReward(), ", Fleets: ", GetFleetsReward(), ", Defeats: ", _defeats, ", Liberated Planets: ", VisibleLiberatedPlanets, ", Victories: ", _victories, ", Cards: ", GetCardsCount(), ".");
        }

        public bool AnyRewards() {
            // Boosters and the battle tallies are ignored, so a collection holding only 2 boosters
            // returns false.
            return _scrapReward > 0 || _creditsReward > 0 || _cardRewards.Count > 0 || _fleets > 0;
        }

        /// <summary>
        /// Queues one UI item for each positive amount. Each card id is looked up both as a card
        /// and as a hero skill, so an id found in both lists queues two items, and an id found in
        /// neither queues none.
        /// </summary>
        public void AddRewardsAnimations() {
            if (this.GetCreditsReward() > 0) {
                UnitySingleton<UserStateModificationItemsStorage>.Instance.AddItem(new CreditsModificationItem(this.GetCreditsReward()));
            }
            if (this.GetScrapReward() > 0) {
                UnitySingleton<UserStateModificationItemsStorage>.Instance.AddItem(new ScrapModificationItem(this.GetScrapReward()));
            }
            if (this.GetFleetsReward() > 0) {
                UnitySingleton<UserStateModificationItemsStorage>.Instance.AddItem(new FleetsModificationItem(this.GetFleetsReward()));
            }
            if (this.GetBoostersReward() > 0) {
                UnitySingleton<UserStateModificationItemsStorage>.Instance.AddItem(new BoostersModificationItem(GetBoostersReward()));    
            }
            foreach (KeyValuePair<string, int> cardReward in this.CardRewards) {
                CompressedCard cardById = AvailableCards.Instance.FindCardById(cardReward.Key);
                
                HeroSkill heroSkillById = AvailableHeroSkills.Instance.FindSkillById(cardReward.Key);
                
                if (cardById != null) {
                    UnitySingleton<UserStateModificationItemsStorage>.Instance.AddItem(new NewCardModificationItem(cardById, cardReward.Value));
                }

                if (heroSkillById != null) {
                    UnitySingleton<UserStateModificationItemsStorage>.Instance.AddItem(new NewCardModificationItem(heroSkillById, cardReward.Value));
                }
            }
        }

        public void AddVictory() {
            ++this._victories;
        }

        public void AddDefeat() {
            ++this._defeats;
        }

        public void SetLiberatedPlanets(int value) {
            this._liberatedPlanets = value;
        }

        /// <summary>
        /// Fleets and the battle tallies are never reported. Each card id is sent with its count,
        /// including a count of zero.
        /// </summary>
        public void AddToStatistics(string source) {
            if (this._scrapReward > 0) {
                ConcreteAnalyticsEvents.Reward(ConcreteAnalyticsEvents.CURRENCY_REWARD, "scrap", this._scrapReward, source);
            }
            if (this._creditsReward > 0) {
                ConcreteAnalyticsEvents.Reward(ConcreteAnalyticsEvents.CURRENCY_REWARD, "credits", this._creditsReward, source);
            }
            if (_boosterReward > 0) {
                ConcreteAnalyticsEvents.Reward(ConcreteAnalyticsEvents.CURRENCY_REWARD, "boosters", _boosterReward, source);
            }
            foreach (KeyValuePair<string, int> cardReward in this._cardRewards) {
                ConcreteAnalyticsEvents.Reward(ConcreteAnalyticsEvents.CARD_REWARD, cardReward.Key, cardReward.Value, source);
            }
        }
    }
}
