/*
 * Collects analytics for one match between InitMatch and FinishMatch and then reports it.
 * InitMatch clears the previous match, stores the deck, module, player and opponent data it is
 * given, notes the start time and sends a start event. During play, the Use, Pull, Increase and
 * SetMinionAsDead methods record card uses, card draws, minion activity and activation counts.
 * FinishMatch computes the duration and sends one summary event, then one event per minion, per
 * used card and per pulled card still held, and clears all the data. Events go out only when
 * interaction is enabled and the game id is not in IsReconnectContainer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using UnityEngine;

namespace Assets.Scripts.Analytics
{
	public class MatchStatistics : SimpleSingleton<MatchStatistics>
	{
	    public MatchStatistics()
	    {
	        // Starts with the same defaults that ClearInfo restores after each match.
	        ClearInfo();
	    }

	    #region Game Information

        /// <summary>
        /// Set by InitMatch and cleared by FinishMatch; stops FinishMatch from reporting a match
        /// that was never started or has already been reported.
        /// </summary>
        private bool _isInitialized;

		/// <summary>
		/// When false, data is still collected during the match, but neither the start nor the
		/// finish events are sent.
		/// </summary>
		private bool _interactionEnabled;
		
		private string _gameId;
		private string _gameMode;
		private int _number;
		private bool _playedWithFriend;

		private List<String> _deck = new List<string>();
		private List<String> _modules = new List<string>();
		private List<String> _modulesType = new List<string>();
		private List<int> _modulesRarity = new List<int>();
		private List<String> _modulesName = new List<string>();
		private List<int> _modulesCost = new List<int>();

		private List<String> _enemyModules = new List<string>();
		private List<String> _enemyModulesType = new List<string>();
		private List<int> _enemyModulesRarity = new List<int>();
		private List<String> _enemyModulesName = new List<string>();
		private List<int> _enemyModulesCost = new List<int>();

		/// <summary>
		/// Holds drawn cards that have not been played yet; UseCard(Card) removes an entry when the
		/// card is played, so whatever is left at finish was drawn but never used.
		/// </summary>
		private List<PullCardEvent> _cardsPulled = new List<PullCardEvent>();
		private List<CardUseEvent> _cardsUsed = new List<CardUseEvent>();
		/// <summary>
		/// Keyed by minion Id; a second UseMinion with the same id replaces the earlier record,
		/// which resets that minion's counters.
		/// </summary>
		private Dictionary<string, MinionUseEvent> _minionsUsed = new Dictionary<string, MinionUseEvent>();
		private float _averageSupplyCost;
		private float _averageRarity;
		private int _totalScrapCost;
		private int _deckSize;
		private int _enemyDeckSize;
		private bool _isFirstTurn;
		private string _faction;
		private string _commander;
		private string _enemyFaction;
		private string _enemyCommander;
		private float _searchDuration;
        private int _turnsCount;

        private int _enemyRank;
		private int _rank;
		private int _rankStars;
		private int _rating;
		private bool _isBot;
		/// <summary>
		/// Time.realtimeSinceStartup at InitMatch, so the duration is wall-clock seconds, including
		/// time spent paused.
		/// </summary>
		private float _startTime;

		private float _duration;
		private bool _isWinner;
		private int _hitpoints;
		private int _enemyHitpoints;

		/// <summary>
		/// Counts activations per hero skill slot index; the sum becomes the total hero activations
		/// in the finish events.
		/// </summary>
		private Dictionary<int, int> _heroActivated = new Dictionary<int, int>();
		private Dictionary<string, int> _enemyModuleActivated = new Dictionary<string, int>();

        /// <summary>
        /// Adds up all slot counts: {0: 2, 1: 3} gives 5, and no activations give 0.
        /// </summary>
        private int _totalHeroActivated
		{
			get
			{
			    var sum = 0;
			    foreach (var kv in _heroActivated)
			    {
			        sum += kv.Value;
			    }
			    return sum;
			}
		}

	    /// <summary>
	    /// Resets the per-match state. The module lists, averages, scrap cost and search duration
	    /// are not reset here; InitMatch assigns all of them.
	    /// </summary>
	    private void ClearInfo()
		{
			_cardsUsed.Clear();
            _cardsPulled.Clear();
		    _minionsUsed.Clear();

			_gameId = null;
			_gameMode = null;
		    _number = 0;
		    _playedWithFriend = false;
            _interactionEnabled = false;

            // A new list rather than Clear, because the field may still point at the list the
            // caller passed to InitMatch, and clearing it would empty the caller's list.
            _deck = new List<string>();
            _deckSize = 0;
            _enemyDeckSize = 0;
            _isFirstTurn = false;

            _faction = null;
            _commander = null;
            _enemyFaction = null;
            _enemyCommander = null;

            _enemyRank = 0;
            _rank = 0;
            _rating = 0;
            _rankStars = 0;

            _isBot = false;
            _duration = 0;
            _startTime = 0;

            _isWinner = false;
            _hitpoints = 0;
            _enemyHitpoints = 0;

            _heroActivated.Clear();
            _enemyModuleActivated.Clear();

            _turnsCount = 0;
        }

		#endregion

		#region Match Append Events

		public void UseMinion(Unit minion, int turn, bool fromHand)
		{
			// A null minion is ignored, so nothing is recorded under a null key.
			if (minion == null)
			{
				return;
			}
		    _minionsUsed[minion.Id] = new MinionUseEvent(minion, turn, fromHand);
		}

        public void UseCard(Card card, int turn, int currentHp, int currentEnemyHp)
		{
			// After recording the use, the first pulled entry with the same card id is dropped, so
			// a card that is drawn and then played is reported only as used. The break right after
			// Remove is required, because changing a List inside foreach throws when enumeration
			// continues.
			_cardsUsed.Add(new CardUseEvent(card, turn, currentHp, currentEnemyHp));
			foreach (var pce in _cardsPulled)
			{
				if (pce.CardId == card.StringId)
				{
					_cardsPulled.Remove(pce);
					break;
				}
			}
		}

        public void UseCard(HeroSkill card, int turn, int currentHp, int currentEnemyHp)
        {
            // Unlike the Card overload, this does not remove the skill from the pulled list, so a
            // pulled hero skill is reported both as used and as pulled.
            _cardsUsed.Add(new CardUseEvent(card, turn, currentHp, currentEnemyHp));
        }

		public void PullCard(Card card, int currentHp, int currentEnemyHp)
		{
            _cardsPulled.Add(new PullCardEvent(card, currentHp, currentEnemyHp));
        }

	    public void PullCard(HeroSkill card, int currentHp, int currentEnemyHp)
	    {
            _cardsPulled.Add(new PullCardEvent(card, currentHp, currentEnemyHp));
        }

		public void IncreaseMinionKillsCounter(string id)
        {
            // Counters change only for minions already registered through UseMinion; unknown ids
            // are ignored here and in the methods below.
            if (_minionsUsed.ContainsKey(id))
            {
                _minionsUsed[id].AddKill();
            }
        }

        public void IncreaseMinionDefendsCounter(string id)
        {
            if (_minionsUsed.ContainsKey(id))
            {
                _minionsUsed[id].AddDefend();
            }
        }

        public void IncreaseMinionAttacksCounter(string id)
        {
            if (_minionsUsed.ContainsKey(id))
            {
                _minionsUsed[id].AddAttack();
            }
        }

        public void IncreaseMinionAbilityTriggersCounter(string id)
        {
            if (_minionsUsed.ContainsKey(id))
            {
                _minionsUsed[id].AddAbilityTrigger();
            }
        }

        public void SetMinionAsDead(string id, int turn)
        {
            if (_minionsUsed.ContainsKey(id))
            {
                _minionsUsed[id].SetAsDead(turn);
            }
        }

		public void InitMatch(bool interactionEnabled, string gameId, string gameMode, int number, bool playedWithFriend,
            List<string> deck, List<String> modules, List<String> modulesName, List<String> modulesType, List<int> modulesCost, List<int> modulesRarity,
			List<String> enemyModules, List<String> enemyModulesName, List<String> enemyModulesType, List<int> enemyModulesCost, List<int> enemyModulesRarity,
		    float averageSupplyCost, float averageRarity, int totalScrapCost, int deckSize, int enemyDeckSize,
			bool isFirstTurn, string faction, string commander, string enemyFaction, string enemyHeroName,
			int enemyRank, int rank, int rankStars, int rating, bool isBot, float searchDuration)
		{
			// Clears leftovers from a match that never reached FinishMatch, so no data carries
			// over into this one.
			ClearInfo();

            _isInitialized = true;
            _interactionEnabled = interactionEnabled;

		    _gameId = gameId;
		    _gameMode = gameMode;
            _number = number;
		    _playedWithFriend = playedWithFriend;

		    // The lists are stored by reference, not copied, so the caller's later changes to them
		    // show up in the finish events.
		    _deck = deck;
		    _modules = modules;
		    _modulesName = modulesName;
		    _modulesType = modulesType;
		    _modulesCost = modulesCost;
		    _modulesRarity = modulesRarity;

		    _enemyModules = enemyModules;
		    _enemyModulesName = enemyModulesName;
		    _enemyModulesType = enemyModulesType;
		    _enemyModulesCost = enemyModulesCost;
		    _enemyModulesRarity = enemyModulesRarity;

		    _deckSize = deckSize;
			_enemyDeckSize = enemyDeckSize;
			_isFirstTurn = isFirstTurn;

			_faction = faction;
			_commander = commander;
			_enemyFaction = enemyFaction;
			_enemyCommander = enemyHeroName;

			_enemyRank = enemyRank;
			_rank = rank;
			_rankStars = rankStars;
			_rating = rating;

			_isBot = isBot;
			_averageSupplyCost = averageSupplyCost;
			_averageRarity = averageRarity;
		    _totalScrapCost = totalScrapCost;

		    _searchDuration = searchDuration;
			_startTime = Time.realtimeSinceStartup;

		    // The start event is sent only for a game that is not a reconnect and has interaction
		    // enabled; the same test guards the finish events.
		    if (!IsReconnectContainer.Instance.Contains(_gameId) && _interactionEnabled)
		    {
		        ConcreteAnalyticsEvents.SHStartGameClient(_gameId, _gameMode, _number, _playedWithFriend,
                    _deck, _modules, _modulesName, _modulesType, _modulesCost, _modulesRarity,
                    _enemyModules, _enemyModulesName, _enemyModulesType, _enemyModulesCost, _enemyModulesRarity,
                    _deckSize, _enemyDeckSize, _isFirstTurn, _faction, _commander, _enemyFaction, _enemyCommander,
					_enemyRank, _rank, _rankStars, _rating, _isBot);
            }
		}
        
        public void IncreaseHeroActivatedCounter(int index)
		{
			// The first activation of a slot creates the entry at 0, and the increment below
			// brings it to 1.
			if (!_heroActivated.ContainsKey(index))
			{
				_heroActivated[index] = 0;
			}
			_heroActivated[index]++;
		}

		public void IncreaseEnemyModuleActivatedCounter(string skillId)
		{
			if (!_enemyModuleActivated.ContainsKey(skillId))
			{
				_enemyModuleActivated[skillId] = 0;
			}
			_enemyModuleActivated[skillId]++;
		}

		#endregion

		public void FinishMatch(bool isWinner, int hitpoints, int enemyHitpoints, int contextTipsCount, int turnsCount)
		{
            // A finish without a matching InitMatch, or a second finish, returns without reporting
            // or clearing.
            if (!_isInitialized)
            {
                return;
            }
            // With InitMatch at 100.0 s and finish at 412.5 s, the duration is 312.5 s.
            _duration = Time.realtimeSinceStartup - _startTime;
			_isWinner = isWinner;
			_hitpoints = hitpoints;
			_enemyHitpoints = enemyHitpoints;
		    _turnsCount = turnsCount;

            if (!IsReconnectContainer.Instance.Contains(_gameId) && _interactionEnabled)
		    {
		        // Computed once and reused by every event below, rather than summing the
		        // dictionary again for each one.
		        var totalHeroActivated = _totalHeroActivated;
                ConcreteAnalyticsEvents.SHFinishGameClient(_gameId, _gameMode, _number, _playedWithFriend,
                    _deck, _modules, _modulesName, _modulesType, _modulesCost, _modulesRarity,
                    _heroActivated,
                    _enemyModules, _enemyModulesName, _enemyModulesType, _enemyModulesCost, _enemyModulesRarity,
                    _averageSupplyCost, _averageRarity, _totalScrapCost, _deckSize, _enemyDeckSize,
					_isFirstTurn, _faction, _commander, _enemyFaction, _enemyCommander,
					_enemyRank, _rank, _rankStars, _rating, _isBot,
					_duration, _isWinner, _hitpoints, _enemyHitpoints, totalHeroActivated, _turnsCount, contextTipsCount, _searchDuration);
			    // One event per minion, carrying the match context plus that minion's deployment
			    // turn, survival, kills, attacks, defends and ability triggers.
			    foreach (var item in _minionsUsed)
			    {
			        var mue = item.Value;
                    ConcreteAnalyticsEvents.SHFinishGameClientMinion(_gameId, _gameMode, _number, _playedWithFriend,
                    _deck, _modules, _modulesName, _modulesType, _modulesCost, _modulesRarity,
                    _enemyModules, _enemyModulesName, _enemyModulesType, _enemyModulesCost, _enemyModulesRarity,
                    _deckSize, _enemyDeckSize, _isFirstTurn, _faction, _commander, _enemyFaction, _enemyCommander,
                    _enemyRank, _rank, _rankStars, _rating, _isBot, _duration, _isWinner, _hitpoints, _enemyHitpoints, totalHeroActivated, _turnsCount,
                    mue.MinionName, mue.MinionType, mue.MinionFaction, mue.MinionCost, mue.MinionRarity, mue.FromHand, mue.Abilities,
                    mue.TurnDeployed, mue.TurnsSurvived, mue.TurnDestroyed, mue.Attacks, mue.Defends, mue.Kills, mue.AbilityTriggers,
                    mue.TimeStamp);
                }
                // Used cards are sent with true; the pulled cards left over are sent through the
                // same event below with false.
                foreach (var cardUse in _cardsUsed)
				{
				    var item = cardUse;
                    ConcreteAnalyticsEvents.SHFinishGameClientCardUsed(_gameId, _gameMode, _number, _playedWithFriend,
                        _deck, _modules, _modulesName, _modulesType, _modulesCost, _modulesRarity,
                        _enemyModules, _enemyModulesName, _enemyModulesType, _enemyModulesCost, _enemyModulesRarity,
                        _deckSize, _enemyDeckSize, _isFirstTurn, _faction, _commander, _enemyFaction, _enemyCommander,
                        _enemyRank, _rank, _rankStars, _rating, _isBot, _duration, _isWinner, _hitpoints, _enemyHitpoints, totalHeroActivated, _turnsCount,
                        item.CardId, item.CardFaction, item.CardCost, item.Energy, item.CardRarity, item.Turn,
                        item.CurrentHp, item.CurrentEnemyHp, item.TimeStamp, true);
                }
			    foreach (var pullCard in _cardsPulled)
			    {
			        var item = pullCard;
                    ConcreteAnalyticsEvents.SHFinishGameClientCardUsed(_gameId, _gameMode, _number, _playedWithFriend,
                        _deck, _modules, _modulesName, _modulesType, _modulesCost, _modulesRarity,
                        _enemyModules, _enemyModulesName, _enemyModulesType, _enemyModulesCost, _enemyModulesRarity,
                        _deckSize, _enemyDeckSize, _isFirstTurn, _faction, _commander, _enemyFaction, _enemyCommander,
                        _enemyRank, _rank, _rankStars, _rating, _isBot, _duration, _isWinner, _hitpoints, _enemyHitpoints, totalHeroActivated, _turnsCount,
                        item.CardId, item.CardFaction, item.CardCost, item.Energy, item.CardRarity, item.Turn,
                        item.CurrentHp, item.CurrentEnemyHp, item.TimeStamp, false);
                }
            }

            // Runs whether or not events were sent, so a repeated FinishMatch does nothing and the
            // next match starts from empty state.
            _isInitialized = false;
            ClearInfo();
        }
	}
}
