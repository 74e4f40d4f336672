/*
 * Builds flat key/value parameter dictionaries for the game client's analytics events and hands
 * them to AnalyticsController. Each public method collects its event-specific fields and passes
 * them to a private TrackEvent overload. TrackEvent first calls AddBasicData, which writes
 * session, user, login method, server, client version, platform, store and screen size into that
 * same dictionary, then forwards it as a General event. A few methods also send a Marketing event
 * through TrackMarketingEvent, which adds no basic data. Most gameplay and economy events also
 * append win and loss streaks read from the cross-session and per-session statistics singletons.
 * Match events flatten per-slot module lists into numbered keys, padding missing slots with the
 * string "null" or zero.
 */
using UnityEngine;
using Assets.Scripts.Game;
using Assets.Scripts.Engine;
using System;
using System.Linq;
using System.Collections.Generic;
using Assets.Scripts.Platforms;
using Assets.Scripts.ClientServerInteraction.ConnectorsToServer;
using Assets.Scripts.Firebase;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Quests;
using Assets.Scripts.GameAndUI.InGame;
using Assets.Scripts.Helpers;
using Assets.Scripts.GameAndUI.Cards;
using Assets.Scripts.Launchie;

namespace Assets.Scripts.Analytics
{
    /// <summary>
    /// Stateless apart from the string fields below: every value is read at call time from global
    /// singletons (GlobalManager, SessionStatistics, CrossSessionStatistics, ConnectorSelector, the
    /// card and skill repositories), so these methods assume those singletons are already
    /// initialised.
    /// </summary>
    public static class ConcreteAnalyticsEvents
    {
        /// <summary>
        /// Reward-type labels that callers can pass as the type or item of reward and unlock
        /// events. They are public static fields rather than const or readonly, so any code can
        /// reassign them at run time.
        /// </summary>
        public static string CARD_REWARD = "card";
        public static string CURRENCY_REWARD = "currency";
        /// <summary>
        /// Source labels for the source argument of Reward and ContentUnlockClient. The value is
        /// sent as given, so the string itself is what appears in the analytics data.
        /// </summary>
        public static string GAME_SOURCE = "game";
        public static string RAID_SOURCE = "raid";
        public static string TUTORIAL_SOURCE = "tutorial";
        public static string QUEST_SOURCE = "quest";
        public static string ACHIEVEMENTS_SOURCE = "achievements";

        /// <summary>
        /// Stamps the fields shared by all General events into the caller's dictionary. It uses
        /// indexer assignment, so a caller key with the same name, such as event_type or user_id,
        /// is silently replaced by the value set here. For example, a caller key "event_type" set
        /// to "x" is overwritten by the event name.
        /// </summary>
        static void AddBasicData(string eventType, Dictionary<string, object> parameters)
        {
            // The as cast yields null when the userstate entry is not a UserState, and every later
            // use of US checks for null before reading it.
            var US = GlobalManager.Instance.Requests["userstate"] as UserState;
            parameters["session_number"] = SessionStatistics.Instance.SessionNumber;
            parameters["event_type"] = eventType;
            parameters["user_id"] = SessionStatistics.Instance.UserId;
            // Prefers the name from the loaded user state. It falls back to the session's stored
            // name when there is no user state or the user state has no name yet.
            parameters["user_name"] = US != null && US.Name != null ? US.Name : SessionStatistics.Instance.UserName;

            // Starting value. Any connector type not matched by the checks below is reported as
            // "fake".
            string authorization = "fake";

            if (ConnectorSelector.Instance.CurrentConnectorType == ConnectorSelector.ConnectorType.SteamConnector)
            {
                authorization = "steam";
            }
			if (ConnectorSelector.Instance.CurrentConnectorType == ConnectorSelector.ConnectorType.LoginAndPasswordConnector )
			{
				authorization = "mailservices";
			}
			// A guest session whose user state reports a linked account email is reported as
			// "mailservices", the same as a login-and-password session. A guest without a user
			// state counts as "guest".
			if (ConnectorSelector.Instance.CurrentConnectorType == ConnectorSelector.ConnectorType.GuestConnector )
			{
				if(US != null && US.HaveAccountEmail)
					authorization = "mailservices";
				else authorization = "guest";
			}
			if (ConnectorSelector.Instance.CurrentConnectorType == ConnectorSelector.ConnectorType.FakeConnector)
			{
				authorization = "fake";
			}
            
			// Exactly one label is written. The checks compare against distinct enum values, so at
			// most one branch can change the value.
			parameters["authorization"] = authorization;
            parameters["game_server"] = GlobalManager.Instance.Prefs.ServerName;
            parameters["client_version"] = LaunchieSettings.Instance.FullVersion;
            parameters["platform"] = PlatformsConsts.GetPlatformName();
            parameters["store"] = PlatformsConsts.GetStoreName();
            // Screen diagonal in inches: the pixel diagonal divided by dots per inch. For example,
            // 1920x1080 at 96 dpi gives sqrt(1920² + 1080²) ≈ 2202.9 pixels, and 2202.9 / 96 ≈
            // 22.9.
            parameters["screen_size"] = Mathf.Sqrt((Screen.width * Screen.width) + (Screen.height * Screen.height)) / Screen.dpi;
        }

        /// <summary>
        /// Main send path. The basic fields must be added before the controller call, because the
        /// controller receives this same dictionary object.
        /// </summary>
        static void TrackEvent(string name, Dictionary<string, object> parameters)
        {
            AddBasicData(name, parameters);            
            AnalyticsController.Instance.TrackEvent(name, parameters, new AnalyticsType[] { AnalyticsType.General });
        }

        /// <summary>
        /// Same as the overload above but forwards a caller-supplied timestamp. The per-minion and
        /// per-card match events use it so they carry the time they record, which also goes into
        /// their own "timestamp" key.
        /// </summary>
        static void TrackEvent(string name, Dictionary<string, object> parameters, double timeStamp)
        {
            AddBasicData(name, parameters);
            AnalyticsController.Instance.TrackEvent(name, parameters, new AnalyticsType[] { AnalyticsType.General }, timeStamp);
        }

        /// <summary>
        /// Sends only the fields the caller supplied, with no AddBasicData step, and tags the event
        /// as Marketing instead of General.
        /// </summary>
        static void TrackMarketingEvent(string name, Dictionary<string, object> parameters)
        {
            AnalyticsController.Instance.TrackEvent(name, parameters, new AnalyticsType[] { AnalyticsType.Marketing });
        }

        #region Client events
        /// <summary>
        /// Both branches send the same event name. The lobby variant omits room_id, so roomId is
        /// ignored when isLobby is true.
        /// </summary>
        public static void SHAuthClient(string sessionId, string roomId, bool isLobby, int rc)
        {
            if (isLobby)
            {
                string eventType = "SHAuthClient";
                Dictionary<string, object> parameters = new Dictionary<string, object>
                {
                    { "channel_type", "lobby" },
                    { "session_id", sessionId },
                    { "response_code", rc }
                };

                TrackEvent(eventType, parameters);
            }
            else
            {
                // The room variant is the only one that carries room_id next to the session id and
                // response code.
                string eventType = "SHAuthClient";
                Dictionary<string, object> parameters = new Dictionary<string, object>
                {
                    { "channel_type", "room" },
                    { "session_id", sessionId },
                    { "room_id", roomId },
                    { "response_code", rc }
                };

                TrackEvent(eventType, parameters);
            }
        }

        /// <summary>
        /// Records which tutorial scenario the player skipped, under the "scenario" key.
        /// </summary>
        public static void SHSkipTutorial(string scenarioId)
        {
            string eventType = "SHSkipTutorial";
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                { "scenario", scenarioId }
            };

            TrackEvent(eventType, parameters);
        }

        /// <summary>
        /// Only the channel kind is sent; the boolean is mapped to "lobby" or "room".
        /// </summary>
        public static void SHDisconnectClient(bool isLobby)
        {
            string eventType = "SHDisconnectClient";
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                { "channel_type", isLobby ? "lobby" : "room" }
            };

            TrackEvent(eventType, parameters);
        }

        /// <summary>
        /// Adds the reconnect response code to the same lobby/room channel label that the
        /// disconnect event uses.
        /// </summary>
        public static void SHReconnectClient(bool isLobby, int rc)
        {
            string eventType = "SHReconnectClient";
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                { "channel_type", isLobby ? "lobby" : "room" },
                { "response_code", rc }
            };

            TrackEvent(eventType, parameters);
        }

        /// <summary>
        /// Reports how long a window was interacted with. The duration is passed through unchanged,
        /// in whatever unit the caller measured it.
        /// </summary>
        public static void SHInteractClient(string windowId, float duration)
        {
            string eventType = "SHInteractClient";
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                { "window_id", windowId },
                { "duration", duration }
            };

            TrackEvent(eventType, parameters);
        }

        /// <summary>
        /// times_shown lets the same dialog type be told apart across repeated displays.
        /// </summary>
        public static void DialogShowClient(string type, int timesShown)
        {
            var parameters = new Dictionary<string, object> 
            {
                { "type", type },
                { "times_shown", timesShown }
            };
            TrackEvent("dialog_show_client", parameters);
        }

        /// <summary>
        /// Carries no fields of its own; only the basic fields from AddBasicData are sent.
        /// </summary>
        public static void RateusCancel()
        {
            TrackEvent("rateus_cancel", new Dictionary<string, object>());
        }

        /// <summary>
        /// Reuses the dialog events' type and times_shown keys; here times_shown carries the score
        /// argument.
        /// </summary>
        public static void RateUsScore(string type, int score)
        {
            var parameters = new Dictionary<string, object>
            {
                { "type", type },
                { "times_shown", score }
            };
            TrackEvent("rateus_score", parameters);
        }

        /// <summary>
        /// Like DialogShowClient, plus the player's reaction string.
        /// </summary>
        public static void DialogClickClient(string type, string reaction, int timesShown)
        { 
            var parameters = new Dictionary<string, object> 
            {
                { "type", type },
                { "reaction", reaction },
                { "times_shown", timesShown }
            };
            TrackEvent("dialog_click_client", parameters);
        }

        /// <summary>
        /// Reports a deck edit as before and after snapshots plus the card and module differences.
        /// The caller computes all the values, including the added and removed arrays and the
        /// averages; this method only maps them to keys.
        /// </summary>
        public static void DeckSaved(bool isNew,
            string[] deckBefore,
            int deckSizeBefore,
            string deckNameBefore,
            string factionBefore,
            string commanderBefore,
            float averageSupplyCostBefore,
            float averageRarityBefore,
            int scrapCostTotalBefore,
            string[] deckAfter,
            int deckSizeAfter,
            string deckNameAfter,
            string factionAfter,
            string commanderAfter,
            float averageSupplyCostAfter,
            float averageRarityAfter,
            int scrapCostTotalAfter,
            string[] deckAdded,
            string[] deckRemoved,
            int rank,
            int rankStars,
            int rating,
            string[] moduleBefore,
            string[] moduleAfter,
            float averageModuleRarityAfter,
            float averageModuleRarityBefore,
            string[] moduleAdded,
            string[] moduleRemoved)
        {
            // The arrays are stored as given, not copied, so a caller that changes them before the
            // controller serialises the event could change what is sent.
            var parameters = new Dictionary<string, object> 
            {
                { "is_new", isNew },

                { "deck_before", deckBefore },
                { "module_before", moduleBefore },
                { "deck_size_before", deckSizeBefore },
                { "deck_name_before", deckNameBefore },
                { "faction_before", factionBefore },
                { "commander_before", commanderBefore },
                { "average_supply_cost_before", averageSupplyCostBefore },
                { "average_rarity_before", averageRarityBefore },
                { "modules_average_rarity_after", averageModuleRarityAfter },
                { "modules_average_rarity_before", averageModuleRarityBefore },
                { "scrap_cost_total_before", scrapCostTotalBefore },

                { "deck_after", deckAfter },
                { "module_after", moduleAfter },
                { "deck_size_after", deckSizeAfter },
                { "deck_name_after", deckNameAfter },
                { "faction_after", factionAfter },
                { "commander_after", commanderAfter },
                { "average_supply_cost_after", averageSupplyCostAfter },
                { "average_rarity_after", averageRarityAfter },
                { "scrap_cost_total_after", scrapCostTotalAfter },

                { "deck_added", deckAdded },
                { "deck_removed", deckRemoved },
                { "modules_added", moduleAdded },
                { "module_removed", moduleRemoved },

                { "rank", rank },
                { "rating", rating },
                { "rank_stars", rankStars },
                { "winning_streak", CrossSessionStatistics.Instance.WinsInRow },
                { "losing_streak", CrossSessionStatistics.Instance.FailsInRow },
                { "session_winning_streak", SessionStatistics.Instance.WinsInRow },
                { "session_losing_streak", SessionStatistics.Instance.FailsInRow },
            };
            // The streaks come from the statistics singletons, not from the arguments, so they
            // reflect the state at the moment of the save.
            TrackEvent("deck_saved_client", parameters);
        }

        /// <summary>
        /// Generic unlock record. The type and source values are expected to be labels such as the
        /// CARD_REWARD and *_SOURCE fields above, though any string is accepted.
        /// </summary>
        public static void ContentUnlockClient(string type, string item, string source)
        {
            var parameters = new Dictionary<string, object>
            {
                { "type", type },
                { "item", item },
                { "source", source }
            };
            TrackEvent("content_unlock_client", parameters);
        }

        /// <summary>
        /// Summarises a finished raid: match counts, the deck and its module details, rank data,
        /// resources earned and planets liberated by difficulty.
        /// </summary>
        public static void RaidEndClient(int matchesPlayed,
            int matchesWon,
            int matchesLost,
            List<string> deck,
            List<string> modules,
            List<string> modulesName,
            List<string> modulesType,
            List<int> modulesCost,
            List<int> modulesRarity,
            string faction,
            string commander,
            int rank,
            int rankStars,
            int rating,
            float averageSupplyCost,
            int scrapEarned,
            int cardsEarned,
            int creditsEarned,
            int planetsLiberated,
            int easyPlanetsLiberated,
            int hardPlanetsLiberated)
        {
            // ToArray is called on each list, so every list argument must be non-null. The arrays
            // are copies taken at this point.
            var parameters = new Dictionary<string, object> 
            {
                { "matches_played", matchesPlayed },
                { "matches_won", matchesWon },
                { "matches_lost", matchesLost },

                { "deck", deck.ToArray() },
                { "modules", modules.ToArray() },
                { "modules_name", modulesName.ToArray() },
                { "modules_type", modulesType.ToArray() },
                { "modules_cost", modulesCost.ToArray() },
                { "modules_rarity", modulesRarity.ToArray() },
                { "faction", faction },
                { "commander", commander },
                { "rank", rank },
                { "rank_stars", rankStars },
                { "rating", rating },
                { "average_supply_cost", averageSupplyCost },

                { "scrap_earned", scrapEarned },
                { "cards_earned", cardsEarned },
                { "credits_earned", creditsEarned },

                { "planets_liberated", planetsLiberated },
                { "easy_planets_liberated", easyPlanetsLiberated },
                { "hard_planets_liberated", hardPlanetsLiberated },
                { "winning_streak", CrossSessionStatistics.Instance.WinsInRow },
                { "losing_streak", CrossSessionStatistics.Instance.FailsInRow },
                { "session_winning_streak", SessionStatistics.Instance.WinsInRow },
                { "session_losing_streak", SessionStatistics.Instance.FailsInRow },
            };
            TrackEvent("raid_end_client", parameters);
        }

        /// <summary>
        /// Sends one card_opened_client event per id in the list, so a duplicate id produces a
        /// duplicate event. A null list sends nothing.
        /// </summary>
        public static void BoosterOpened(List<string> cards, int rank, int rankStars, int rating)
        {
            // A null list is skipped; an empty list simply loops zero times.
            if (cards != null)
            {
                foreach (var cardId in cards)
                {
                    CompressedCard card = null;
                    HeroSkill skill = null;
                    // Ids containing "_mod_" are treated as modules and looked up only among hero
                    // skills. Every other id is looked up only among cards, so at most one of card
                    // and skill can be set.
                    if (cardId.Contains("_mod_")) { skill = AvailableHeroSkills.Instance.FindSkillById(cardId); }
                    else { card = AvailableCards.Instance.FindCardById(cardId); }

                    // An id that the chosen repository cannot find leaves both references null,
                    // and nothing is sent for it.
                    if (card != null)
                    {
                        var parameters = new Dictionary<string, object> 
                        {
                            { "card_id", card.StringId },
                            { "card_faction", card.Faction },
                            { "card_scrap_cost", card.CreateCost },
                            { "supply_cost", card.ManaCost },
                            { "card_rarity", card.Quality },
                            { "module_type", "null" },
                            { "rank", rank },
                            { "rating", rating },
                            { "rank_stars", rankStars },
                            { "winning_streak", CrossSessionStatistics.Instance.WinsInRow },
                            { "losing_streak", CrossSessionStatistics.Instance.FailsInRow },
                            { "session_winning_streak", SessionStatistics.Instance.WinsInRow },
                            { "session_losing_streak", SessionStatistics.Instance.FailsInRow },
                        };

                        // Card events always send the literal string "null" as module_type, so
                        // card and module events share one key set.
                        TrackEvent("card_opened_client", parameters);
                    }

                    if (skill != null)
                    {
                        // The module type is resolved in a fixed order: passive is checked first,
                        // then supply, then energy, and "null" is used if none match. A skill that
                        // is both passive and supply is therefore reported as "Passive".
                        var parameters = new Dictionary<string, object> 
                        {
                            { "card_id", skill.StringId },
                            { "card_faction", skill.Faction },
                            { "card_scrap_cost", skill.CreateCost },
                            { "supply_cost", skill.Mana },
                            { "energy_cost", skill.Energy },
                            { "module_type", skill.IsPassive ? "Passive" : skill.IsSupply() ? "Supply" : skill.IsEnergy() ? "Energy" : "null" },
                            { "card_rarity", skill.Quality },
                            { "rank", rank },
                            { "rating", rating },
                            { "rank_stars", rankStars },
                            { "winning_streak", CrossSessionStatistics.Instance.WinsInRow },
                            { "losing_streak", CrossSessionStatistics.Instance.FailsInRow },
                            { "session_winning_streak", SessionStatistics.Instance.WinsInRow },
                            { "session_losing_streak", SessionStatistics.Instance.FailsInRow },
                        };

                        TrackEvent("card_opened_client", parameters);
                    }
                }
            }
        }

        /// <summary>
        /// One event per minion in a finished match. It repeats the match context (decks, modules,
        /// factions, rank, result) on each event so that every row stands alone, then adds the
        /// minion's own stats.
        /// </summary>
        public static void SHFinishGameClientMinion(string gameId,
            string gameMode,
            int number,
            bool playedWithFriend,
            List<string> deck,
            List<string> modules,
            List<string> modulesName,
            List<string> modulesType,
            List<int> modulesCost,
            List<int> modulesRarity,
            List<string> enemyModules,
            List<string> enemyModulesNames,
            List<string> enemyModulesTypes,
            List<int> enemyModulesCost,
            List<int> enemyModulesRarity,
            int deckSize,
            int enemyDeckSize,
            bool isFirstTurn,
            string faction,
            string commander,
            string enemyFaction,
            string enemyHeroName,
            int enemyRank,
            int rank,
            int rankStars,
            int rating,
            bool isBot,
            float duration,
            bool isWinner,
            int hitpoints,
            int enemyHitpoints,
            int heroActivated,
            int turnsCount,
            string minionName,
            string minionType,
            string minionFaction,
            int minionCost,
            string minionRarity,
            bool fromHand,
            List<string> abilities,
            int turnSummoned,
            int turnsSurvived,
            int turnDestroyed,
            int attacks,
            int defends,
            int kills,
            int abilityTriggers,
            double timeStamp)
        {
            // deck, modules, enemyModules and abilities must be non-null because ToArray is called
            // on them.
            var parameters = new Dictionary<string, object> 
            {
                { "game_id", gameId },
                { "game_mode", gameMode },
                { "number", number },

                { "played_vs_friend", playedWithFriend },

                { "deck", deck.ToArray() },

                { "modules", modules.ToArray() },
                { "enemy_modules", enemyModules.ToArray() },

                { "deck_size", deckSize },

                { "enemy_deck_size", enemyDeckSize },
                { "is_first_turn", isFirstTurn },
                { "faction", faction },
                { "commander", commander },
                { "enemy_faction", enemyFaction },
                { "enemy_commander", enemyHeroName },
                { "rank", rank },
                { "rating", rating },
                { "rank_stars", rankStars },
                { "is_bot", isBot },
                { "duration", duration },

                { "is_winner", isWinner },
                { "hitpoints", hitpoints },
                { "enemy_hitpoints", enemyHitpoints },
                { "hero_activated", heroActivated },

                { "turns_count", turnsCount },

                { "minion_name", minionName },
                { "minion_type", minionType },
                { "minion_faction", minionFaction },
                { "minion_cost", minionCost },
                { "minion_rarity", minionRarity },
                { "played_from_hand", fromHand },
                { "abilities", abilities.ToArray() },
                { "turn_summoned", turnSummoned },

                { "attacks", attacks },
                { "defends", defends },
                { "ability_triggers", abilityTriggers },

                { "timestamp", timeStamp },
                { "enemy_rank", enemyRank },
                { "winning_streak", CrossSessionStatistics.Instance.WinsInRow },
                { "losing_streak", CrossSessionStatistics.Instance.FailsInRow },
                { "session_winning_streak", SessionStatistics.Instance.WinsInRow },
                { "session_losing_streak", SessionStatistics.Instance.FailsInRow },
            };

            // Flattens our module slots into numbered keys module1_… up to the configured maximum.
            // For example, with a maximum of 3 and modulesName ["A"], this gives module1_name "A",
            // module2_name "null" and module3_name "null".
            for (int k = 0; k < Config.Instance.MaxModulesInDeckCount; k++)
            {
                var prefix = "module" + (k + 1).ToString();
                // Unlike the ToArray calls above, these per-slot reads accept a null list or a
                // short one, and fall back to "null" for strings or 0 for numbers.
                var name = (modulesName == null || k >= modulesName.Count) ? "null" : modulesName[k];
                var type = (modulesType == null || k >= modulesType.Count) ? "null" : modulesType[k];
                var cost = (modulesCost == null || k >= modulesCost.Count) ? 0 : modulesCost[k];
                var rarity = (modulesRarity == null || k >= modulesRarity.Count) ? 0 : modulesRarity[k];
                // Add throws on an existing key. The numbered prefixes do not collide with the
                // fixed keys above, so each slot is added once.
                parameters.Add(prefix + "_name", name);
                parameters.Add(prefix + "_type", type);
                parameters.Add(prefix + "_cost", cost);
                parameters.Add(prefix + "_rarity", rarity);
            }

            // Same padding scheme for the opponent's modules, under enemy_module1_… keys.
            for (int k = 0; k < Config.Instance.MaxModulesInDeckCount; k++)
            {
                var prefix = "enemy_module" + (k + 1).ToString();
                var name = (enemyModulesNames == null || k >= enemyModulesNames.Count) ? "null" : enemyModulesNames[k];
                var type = (enemyModulesTypes == null || k >= enemyModulesTypes.Count) ? "null" : enemyModulesTypes[k];
                var cost = (enemyModulesCost == null || k >= enemyModulesCost.Count) ? 0 : enemyModulesCost[k];
                var rarity = (enemyModulesRarity == null || k >= enemyModulesRarity.Count) ? 0 : enemyModulesRarity[k];
                parameters.Add(prefix + "_name", name);
                parameters.Add(prefix + "_type", type);
                parameters.Add(prefix + "_cost", cost);
                parameters.Add(prefix + "_rarity", rarity);
            }

            // The survival keys are added only when both values are non-negative. For example,
            // turnsSurvived 3 with turnDestroyed -1 sends neither key.
            if (turnsSurvived >= 0 && turnDestroyed >= 0)
            {
                parameters.Add("turns_survived", turnsSurvived);
                parameters.Add("turn_destroyed", turnDestroyed);                
            }

            // Uses the timestamped overload so that the event keeps the caller's time.
            TrackEvent("minion_client", parameters, timeStamp);
        }

        /// <summary>
        /// One event per card in a match. It has the same match context as the minion event plus
        /// the card's costs, rarity, the turn it was played, the hitpoints at that moment and the
        /// was_played flag.
        /// </summary>
        public static void SHFinishGameClientCardUsed(string gameId,
            string gameMode,
            int number,
            bool playedWithFriend,
            List<string> deck,
            List<string> modules,
            List<string> modulesName,
            List<string> modulesType,
            List<int> modulesCost,
            List<int> modulesRarity,
            List<string> enemyModules,
            List<string> enemyModulesNames,
            List<string> enemyModulesTypes,
            List<int> enemyModulesCost,
            List<int> enemyModulesRarity,
            int deckSize,
            int enemyDeckSize,
            bool isFirstTurn,
            string faction,
            string commander,
            string enemyFaction,
            string enemyHeroName,
            int enemyRank,
            int rank,
            int rankStars,
            int rating,
            bool isBot,
            float duration,
            bool isWinner,
            int hitpoints,
            int enemyHitpoints,
            int heroActivated,
            int turnsCount,
            string cardId,
            string cardFaction,
            int cardCost,
            int energyCost,
            string cardRarity,
            int turnPlayed,
            int currentHp,
            int currentHeroHp,
            double timeStamp,
            bool wasPlayed)
        {
            // deck, modules and enemyModules must be non-null because ToArray is called on them.
            var parameters = new Dictionary<string, object> 
            {
                { "game_id", gameId },
                { "game_mode", gameMode },
                { "number", number },

                { "played_vs_friend", playedWithFriend },

                { "deck", deck.ToArray() },

                { "modules", modules.ToArray() },
                { "enemy_modules", enemyModules.ToArray() },

                { "deck_size", deckSize },

                { "enemy_deck_size", enemyDeckSize },
                { "is_first_turn", isFirstTurn },
                { "faction", faction },
                { "commander", commander },
                { "enemy_faction", enemyFaction },
                { "enemy_commander", enemyHeroName },
                { "rank", rank },
                { "rating", rating },
                { "rank_stars", rankStars },
                { "is_bot", isBot },
                { "duration", duration },

                { "is_winner", isWinner },
                { "hitpoints", hitpoints },
                { "enemy_hitpoints", enemyHitpoints },
                { "hero_activated", heroActivated },

                { "turns_count", turnsCount },

                { "card_id", cardId },
                { "card_faction", cardFaction },
                { "card_cost", cardCost },
                { "energy_cost", energyCost },
                { "card_rarity", cardRarity },
                { "turn_played", turnPlayed },
                { "current_hitpoints", currentHp },
                { "current_enemy_hitpoints", currentHeroHp },
                { "timestamp", timeStamp },
                { "enemy_rank", enemyRank },
                { "was_played", wasPlayed },
                { "winning_streak", CrossSessionStatistics.Instance.WinsInRow },
                { "losing_streak", CrossSessionStatistics.Instance.FailsInRow },
                { "session_winning_streak", SessionStatistics.Instance.WinsInRow },
                { "session_losing_streak", SessionStatistics.Instance.FailsInRow },
            };

            // Same module flattening as in the minion event: slots beyond a list's length, or a
            // null list, become "null" or 0.
            for (int k = 0; k < Config.Instance.MaxModulesInDeckCount; k++)
            {
                var prefix = "module" + (k + 1).ToString();
                var name = (modulesName == null || k >= modulesName.Count) ? "null" : modulesName[k];
                var type = (modulesType == null || k >= modulesType.Count) ? "null" : modulesType[k];
                var cost = (modulesCost == null || k >= modulesCost.Count) ? 0 : modulesCost[k];
                var rarity = (modulesRarity == null || k >= modulesRarity.Count) ? 0 : modulesRarity[k];
                parameters.Add(prefix + "_name", name);
                parameters.Add(prefix + "_type", type);
                parameters.Add(prefix + "_cost", cost);
                parameters.Add(prefix + "_rarity", rarity);
            }

            for (int k = 0; k < Config.Instance.MaxModulesInDeckCount; k++)
            {
                var prefix = "enemy_module" + (k + 1).ToString();
                var name = (enemyModulesNames == null || k >= enemyModulesNames.Count) ? "null" : enemyModulesNames[k];
                var type = (enemyModulesTypes == null || k >= enemyModulesTypes.Count) ? "null" : enemyModulesTypes[k];
                var cost = (enemyModulesCost == null || k >= enemyModulesCost.Count) ? 0 : enemyModulesCost[k];
                var rarity = (enemyModulesRarity == null || k >= enemyModulesRarity.Count) ? 0 : enemyModulesRarity[k];
                parameters.Add(prefix + "_name", name);
                parameters.Add(prefix + "_type", type);
                parameters.Add(prefix + "_cost", cost);
                parameters.Add(prefix + "_rarity", rarity);
            }
            // The timestamp is passed to the controller and also stored under the "timestamp" key.
            TrackEvent("card_use_client", parameters, timeStamp);
        }

        /// <summary>
        /// Match-end summary. It adds deck cost and rarity statistics, matchmaking search time, the
        /// context tip count and per-slot module activation counts, and it is sent both as a
        /// General and as a Marketing event.
        /// </summary>
        public static void SHFinishGameClient(string gameId,
            string gameMode,
            int number,
            bool playedWithFriend,
            List<string> deck,
            List<string> modules,
            List<string> modulesName,
            List<string> modulesType,
            List<int> modulesCost,
            List<int> modulesRarity,
            Dictionary<int, int> modulesUseCounts,
            List<string> enemyModules,
            List<string> enemyModulesNames,
            List<string> enemyModulesTypes,
            List<int> enemyModulesCost,
            List<int> enemyModulesRarity,
            float averageSupplyCost,
            float averageRarity,
            int totalScrapCost,
            int deckSize,
            int enemyDeckSize,
            bool isFirstTurn,
            string faction,
            string commander,
            string enemyFaction,
            string enemyHeroName,
            int enemyRank,
            int rank,
            int rankStars,
            int rating,
            bool isBot,
            float duration,
            bool isWinner,
            int hitpoints,
            int enemyHitpoints,
            int heroActivated,
            int turnsCount,
            int contextTipsCount,
            float searchDuration)
        {
            // deck, modules and enemyModules must be non-null because ToArray is called on them.
            var parameters = new Dictionary<string, object> 
            {                
                { "game_id", gameId },
                { "game_mode", gameMode },
                { "number", number },

                { "played_vs_friend", playedWithFriend },

                { "deck", deck.ToArray() },

                { "modules", modules.ToArray() },
                { "enemy_modules", enemyModules.ToArray() },

                { "average_supply_cost", averageSupplyCost },
                { "average_rarity", averageRarity },
                { "total_scrap_cost", totalScrapCost },
                { "deck_size", deckSize },

                { "enemy_deck_size", enemyDeckSize },
                { "is_first_turn", isFirstTurn },
                { "faction", faction },
                { "commander", commander },
                { "enemy_faction", enemyFaction },
                { "enemy_commander", enemyHeroName },
                { "rank", rank },
                { "rating", rating },
                { "rank_stars", rankStars },
                { "is_bot", isBot },
                { "duration", duration },
                { "is_winner", isWinner },
                { "hitpoints", hitpoints },
                { "enemy_hitpoints", enemyHitpoints },
                { "hero_activated", heroActivated },
                { "turns_count", turnsCount },
                { "search_duration", searchDuration },
                { "enemy_rank", enemyRank },
                { "context_tips_count", contextTipsCount },
                { "winning_streak", CrossSessionStatistics.Instance.WinsInRow },
                { "losing_streak", CrossSessionStatistics.Instance.FailsInRow },
                { "session_winning_streak", SessionStatistics.Instance.WinsInRow },
                { "session_losing_streak", SessionStatistics.Instance.FailsInRow },
            };

            // Writes exactly three slots of our modules, whatever the configured maximum is, and
            // uses .Count directly on each list. For example, modulesCost with 2 entries gives
            // module3_cost 0.
            for (int k = 0; k < 3; k++)
            {
                parameters["module" + (k+1).ToString() + "_name"] = modulesName.Count <= k ? "null" : modulesName[k];
                parameters["module" + (k+1).ToString() + "_type"] = modulesType.Count <= k ? "null" : modulesType[k];
                parameters["module" + (k+1).ToString() + "_cost"] = modulesCost.Count <= k ? 0 : modulesCost[k];
                parameters["module" + (k + 1).ToString() + "_rarity"] = modulesRarity.Count <= k ? 0 : modulesRarity[k];
                // modulesUseCounts is keyed by 1-based slot number, so slot index k reads key k+1.
                // A slot with no entry reports 0 activations.
                parameters["module" + (k + 1).ToString() + "_activated"] = !modulesUseCounts.ContainsKey(k+1) ? 0 : modulesUseCounts[k+1];
            }

            // Opponent modules use the configured maximum and accept null lists, as in the
            // per-minion and per-card events.
            for (int k = 0; k < Config.Instance.MaxModulesInDeckCount; k++)
            {
                var prefix = "enemy_module" + (k + 1).ToString();
                var name = (enemyModulesNames == null || k >= enemyModulesNames.Count) ? "null" : enemyModulesNames[k];
                var type = (enemyModulesTypes == null || k >= enemyModulesTypes.Count) ? "null" : enemyModulesTypes[k];
                var cost = (enemyModulesCost == null || k >= enemyModulesCost.Count) ? 0 : enemyModulesCost[k];
                var rarity = (enemyModulesRarity == null || k >= enemyModulesRarity.Count) ? 0 : enemyModulesRarity[k];
                parameters.Add(prefix + "_name", name);
                parameters.Add(prefix + "_type", type);
                parameters.Add(prefix + "_cost", cost);
                parameters.Add(prefix + "_rarity", rarity);
            }
            // TrackEvent writes the basic fields into this dictionary first, so the Marketing call
            // below receives the same dictionary object with those fields already in it.
            TrackEvent("match_end_client", parameters);
            TrackMarketingEvent("match_end", parameters);
        }

        /// <summary>
        /// Match-start snapshot of both sides' decks, modules, factions and rank. The opponent's
        /// hero goes under enemy_hero_name here, whereas the match-end events use enemy_commander.
        /// </summary>
        public static void SHStartGameClient(string gameId,
            string gameMode,
            int number,
            bool playedWithFriend,
            List<string> deck,
            List<string> modules,
            List<string> modulesName,
            List<string> modulesType,
            List<int> modulesCost,
            List<int> modulesRarity,
            List<string> enemyModules,
            List<string> enemyModulesNames,
            List<string> enemyModulesTypes,
            List<int> enemyModulesCost,
            List<int> enemyModulesRarity,
            int deckSize,
            int enemyDeckSize,
            bool isFirstTurn,
            string faction,
            string commander,
            string enemyFaction,
            string enemyHeroName,
            int enemyRank,
            int rank,
            int rankStars,
            int rating,
            bool isBot)
        {
            // deck, modules and enemyModules must be non-null because ToArray is called on them.
            var parameters = new Dictionary<string, object> 
            {
                { "game_id", gameId },
                { "game_mode", gameMode },
                { "number", number },

                { "played_vs_friend", playedWithFriend },

                { "deck", deck.ToArray() },

                { "modules", modules.ToArray() },
                { "enemy_modules", enemyModules.ToArray() },

                { "deck_size", deckSize },

                { "enemy_deck_size", enemyDeckSize },
                { "is_first_turn", isFirstTurn },
                { "faction", faction },
                { "commander", commander },
                { "enemy_faction", enemyFaction },
                { "enemy_hero_name", enemyHeroName },
                { "rank", rank },
                { "rating", rating },
                { "rank_stars", rankStars },
                { "is_bot", isBot },
                { "enemy_rank", enemyRank },
                { "winning_streak", CrossSessionStatistics.Instance.WinsInRow },
                { "losing_streak", CrossSessionStatistics.Instance.FailsInRow },
                { "session_winning_streak", SessionStatistics.Instance.WinsInRow },
                { "session_losing_streak", SessionStatistics.Instance.FailsInRow },
            };

            // Writes exactly three slots of our modules with indexer assignment, padding short
            // lists with "null" or 0. Unlike the match-end event, no activation counts are sent at
            // this point.
            for (int k = 0; k < 3; k++)
            {
                parameters["module" + (k+1).ToString() + "_name"] = modulesName.Count <= k ? "null" : modulesName[k];
                parameters["module" + (k+1).ToString() + "_type"] = modulesType.Count <= k ? "null" : modulesType[k];
                parameters["module" + (k+1).ToString() + "_cost"] = modulesCost.Count <= k ? 0 : modulesCost[k];
                parameters["module" + (k + 1).ToString() + "_rarity"] = modulesRarity.Count <= k ? 0 : modulesRarity[k];
            }

            for (int k = 0; k < Config.Instance.MaxModulesInDeckCount; k++)
            {
                var prefix = "enemy_module" + (k + 1).ToString();
                var name = (enemyModulesNames == null || k >= enemyModulesNames.Count) ? "null" : enemyModulesNames[k];
                var type = (enemyModulesTypes == null || k >= enemyModulesTypes.Count) ? "null" : enemyModulesTypes[k];
                var cost = (enemyModulesCost == null || k >= enemyModulesCost.Count) ? 0 : enemyModulesCost[k];
                var rarity = (enemyModulesRarity == null || k >= enemyModulesRarity.Count) ? 0 : enemyModulesRarity[k];
                parameters.Add(prefix + "_name", name);
                parameters.Add(prefix + "_type", type);
                parameters.Add(prefix + "_cost", cost);
                parameters.Add(prefix + "_rarity", rarity);
            }
            // Sent only as a General event; no Marketing counterpart is sent at match start.
            TrackEvent("match_start_client", parameters);
        }

        /// <summary>
        /// Carries only the basic fields.
        /// </summary>
        public static void SHFullGameLaunch()
        {
            TrackEvent("full_game_launch", new Dictionary<string, object>());
        }

        /// <summary>
        /// Each call sends two events: a General event that carries the basic fields and a
        /// Marketing event that carries an empty dictionary of its own.
        /// </summary>
        public static void SHEnterGameClient()
        {            
            TrackEvent("process_start_client", new Dictionary<string, object>());
            // A separate new dictionary is used here, so the Marketing app_launch event gets none
            // of the basic fields.
            TrackMarketingEvent("app_launch", new Dictionary<string, object>());
        }

        /// <summary>
        /// Records a real-money purchase three ways: as a General event, as a dedicated payment
        /// call on the controller, and as a persisted local flag.
        /// </summary>
        public static void SHAppPurchaseClient(string currency, decimal amount, string itemName, string itemType, string itemCode, string baseCost)
        {
            string eventType = "real_payment_client";
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                { "item_id", itemName },
                { "currency_type", currency },
                { "currency_spent", amount },
                { "item_type", itemType },
                { "item_code", itemCode },
                { "base_cost", baseCost },
                { "winning_streak", CrossSessionStatistics.Instance.WinsInRow },
                { "losing_streak", CrossSessionStatistics.Instance.FailsInRow },
                { "session_winning_streak", SessionStatistics.Instance.WinsInRow },
                { "session_losing_streak", SessionStatistics.Instance.FailsInRow },
            };
            
            TrackEvent(eventType, parameters);
            // The controller's payment call receives only the currency, the amount and the item
            // name, not the full parameter set.
            AnalyticsController.Instance.TrackRealMoneyPayment(currency, amount, itemName);

            // Marks on this device that at least one real purchase finished. Save writes the
            // preferences to storage immediately instead of waiting for the application to quit.
            PlayerPrefs.SetInt("real_purchase_completed", 1);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Virtual-currency purchase. Both the amount spent and the balance before the purchase are
        /// sent, so the balance afterwards can be derived; for example, 500 before minus 120 spent
        /// leaves 380.
        /// </summary>
        public static void SHAppSoftPurchaseClient(string currency, long amount, long currencyBefore, string itemName, string itemType, string itemCode)
        {
            string eventType = "virtual_payment_client";
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                { "item_id", itemName },
                { "item_type", itemType },
                { "currency_type", currency },
                { "currency_spent", amount },
                { "currency_before", currencyBefore },
                { "item_code", itemCode },
                { "winning_streak", CrossSessionStatistics.Instance.WinsInRow },
                { "losing_streak", CrossSessionStatistics.Instance.FailsInRow },
                { "session_winning_streak", SessionStatistics.Instance.WinsInRow },
                { "session_losing_streak", SessionStatistics.Instance.FailsInRow },
            };
            TrackEvent(eventType, parameters);
            // Also passes the item type to the controller, which the real-money payment call does
            // not do.
            AnalyticsController.Instance.TrackVirtualPayment(currency, amount, itemName, itemType);
        }

        /// <summary>
        /// Session-end summary with the session length, currency spent, the current soft-currency
        /// balance and matches played, optionally extended with collection statistics.
        /// </summary>
        public static void SHExitGameClient(double duration, 
            decimal softCurrencySpent, 
            decimal realCurrencySpent, string realCurrency, 
            int matchesPlayed)
        {
            // A null user state makes soft_currency_balance 0 instead of failing.
            UserState US = GlobalManager.Instance.Requests["userstate"] as UserState;
            var parameters = new Dictionary<string, object> 
            {
                { "duration", duration },
                { "soft_currency_spent", softCurrencySpent },
                { "soft_currency_balance", US == null ? 0 : US.GetMoneyBudget("credits") },
                { "real_currency_spent", realCurrencySpent },
                { "real_currency", realCurrency },
                { "matches_played", matchesPlayed },
                { "winning_streak", CrossSessionStatistics.Instance.WinsInRow },
                { "losing_streak", CrossSessionStatistics.Instance.FailsInRow },
                { "session_winning_streak", SessionStatistics.Instance.WinsInRow },
                { "session_losing_streak", SessionStatistics.Instance.FailsInRow },
            };

            // Collection statistics are computed only when the card list and the player's initial
            // collection counts are loaded. The player-cards entry is cast directly, so it must
            // hold a PlayerCards object.
            if (AvailableCards.Instance.InternalCardsList != null && ((PlayerCards)GlobalManager.Instance.Requests["out.mycards"]).InitialCountInCollection != null)
            {
                // Both statistics helpers are given this event's parameters dictionary.
                var cardsStatistics = new CardsStatistics();
                cardsStatistics.CalculateCards(((PlayerCards)GlobalManager.Instance.Requests["out.mycards"]).InitialCountInCollection, AvailableCards.Instance.CardsList, parameters);
                var heroSkillsStatistics = new CardsStatistics();
                // Modules are measured with a separate CardsStatistics instance, against the
                // hero-skill collection counts and the full skill list.
                heroSkillsStatistics.CalculateModules(HeroSkillsList.Instance.InitialCountInCollection, AvailableHeroSkills.Instance.HeroSkills, parameters);
            }

            // Whatever the statistics helpers added to parameters is sent along with the fields
            // above.
            TrackEvent("process_end_client", parameters);
        }

        /// <summary>
        /// One reward grant. item and currency are both free strings, and amount is whatever the
        /// caller counted.
        /// </summary>
        public static void Reward(string item, string currency, int amount, string source)
        {
            var eventType = "reward_client";
            var parameters = new Dictionary<string, object>
            {
                { "item", item },
                { "currency", currency },
                { "amount", amount },
                { "source", source },
            };
            TrackEvent(eventType, parameters);
        }

        /// <summary>
        /// Marks the start of a named tutorial. The matching step and end events share the
        /// tutorial_name key so that they can be joined.
        /// </summary>
        public static void TutorialStart(string name)
        {
            var eventType = "tutorial_start_client";
            var parameters = new Dictionary<string, object>
            {
                { "tutorial_name", name },
            };
            TrackEvent(eventType, parameters);
        }

        /// <summary>
        /// Player-facing tutorial progress, identified by step name and step number.
        /// </summary>
        public static void TutorialStep(string name, string stepName, int stepNumber)
        {
            var eventType = "tutorial_step_client";
            var parameters = new Dictionary<string, object>
            {
                { "tutorial_name", name },
                { "step_name", stepName },
                { "step_number", stepNumber }
            };
            TrackEvent(eventType, parameters);
        }

        /// <summary>
        /// Same fields as TutorialStep under a separate event name, which keeps technical steps
        /// apart from player-facing ones.
        /// </summary>
        public static void TutorialStepTechnical(string name, string stepName, int stepNumber)
        {
            var eventType = "tutorial_step_technical_client";
            var parameters = new Dictionary<string, object>
            {
                { "tutorial_name", name },
                { "step_name", stepName },
                { "step_number", stepNumber }
            };
            TrackEvent(eventType, parameters);
        }

        /// <summary>
        /// Sent as General and as Marketing. TrackEvent fills this same dictionary with the basic
        /// fields before the Marketing call reuses it.
        /// </summary>
        public static void TutorialEnd(string name, double duration, string result)
        {
            var eventType = "tutorial_end_client";
            var parameters = new Dictionary<string, object>
            {
                { "tutorial_name", name },
                { "duration", duration },
                { "result", result },
            };
            TrackEvent(eventType, parameters);
            TrackMarketingEvent("tutorial_end", parameters);
        }

        /// <summary>
        /// m must be non-null. The quest's string id is sent as "type", its target as "amount" and
        /// its English description as description_field.
        /// </summary>
        public static void MissionStart(Quest m)
        {
            var eventType = "mission_start_client";
            var parameters = new Dictionary<string, object>
            {
                { "type", m.Uniquestringid },
                { "amount", m.Target },
                { "description_field", m.EnDescription },
            };
            TrackEvent(eventType, parameters);
        }

        /// <summary>
        /// Same fields as MissionStart, under the completion event name.
        /// </summary>
        public static void MissionComplete(Quest m)
        {
            var eventType = "mission_complete_client";
            var parameters = new Dictionary<string, object>
            {
                { "type", m.Uniquestringid },
                { "amount", m.Target },
                { "description_field", m.EnDescription },
            };
            TrackEvent(eventType, parameters);
        }

        /// <summary>
        /// Both quests must be non-null. Only id and target are sent for each one, with the
        /// replacement's values under the new_ keys.
        /// </summary>
        public static void MissionChanged(Quest old, Quest newQ)
        {
            var eventType = "mission_changed_client";
            var parameters = new Dictionary<string, object>
            {
                {"type", old.Uniquestringid},
                {"amount", old.Target},
                {"new_type", newQ.Uniquestringid},
                {"new_amount", newQ.Target},
            };
            TrackEvent(eventType, parameters);
        }

        /// <summary>
        /// Carries only the basic fields, under the first-run event name.
        /// </summary>
        public static void SHRegClient()
        {
            TrackEvent("first_run_client", new Dictionary<string, object>());
        }

        /// <summary>
        /// Adds item details for the craft and disenchant events. The uid is looked up as both a
        /// card and a skill. When both lookups succeed, the skill's values overwrite the card's
        /// shared keys. When neither succeeds, only the streak fields are added.
        /// </summary>
        static void AddCardInfo(string uid, Dictionary<string, object> prms)
        {
            var CardRep = AvailableCards.Instance;
            var SkillRep = AvailableHeroSkills.Instance;

            // Both lookups always run, unlike BoosterOpened, which chooses one repository based on
            // the "_mod_" marker in the id.
            var c = CardRep.FindCardById(uid);
            var sk = SkillRep.FindSkillById(uid);
            if (c != null)
            {
                prms["card_id"] = uid;
                prms["supply_cost"] = c.ManaCost;
                prms["craft_cost"] = c.CreateCost;
                prms["disenchant_cost"] = c.DisenchantCost;
                prms["card_rarity"] = c.Quality;
                prms["card_faction"] = c.Faction;
            }
            // Only a skill adds energy_cost and module_type, so card-only events lack those keys.
            if (sk != null)
            {
                prms["card_id"] = uid;
                prms["supply_cost"] = sk.Mana;
                prms["energy_cost"] = sk.Energy;
                prms["craft_cost"] = sk.CreateCost;
                prms["disenchant_cost"] = sk.DisenchantCost;
                prms["card_rarity"] = sk.Quality;
                prms["card_faction"] = sk.Faction;
                prms["module_type"] = sk.ModuleType;
            }
            // Streaks are added even when the uid matched nothing.
            prms["winning_streak"] = CrossSessionStatistics.Instance.WinsInRow;
            prms["losing_streak"] = CrossSessionStatistics.Instance.FailsInRow;
            prms["session_winning_streak"] = SessionStatistics.Instance.WinsInRow;
            prms["session_losing_streak"] = SessionStatistics.Instance.FailsInRow;
        }
        /// <summary>
        /// Send the client action of decomposing a card
        /// </summary>
        /// <param name="uid">UID of the card</param>
        public static void SHDisenchantClient(string uid)
        {
            // A new dictionary per call, because TrackEvent writes the basic fields into whatever
            // it is given.
            var prms = new Dictionary<string, object>();
            AddCardInfo(uid, prms);
            TrackEvent("disenchant_card_client", prms);
        }

        /// <summary>
        /// Send the client action of crafting a card
        /// </summary>
        /// <param name="uid">UID of the card</param>
        public static void SHCraftClient(string uid)
        {
            // Same card and skill details as the disenchant event, under the craft event name.
            var prms = new Dictionary<string, object>();
            AddCardInfo(uid, prms);
            TrackEvent("craft_card_client", prms);
        }

        /// <summary>
        /// Send if user activated promocode
        /// </summary>
        /// <param name="promocode">Promocode string</param>
        public static void UsePromoCode(string promocode)
        {
            // duration_left is sent as a fixed 0 whatever code is entered.
            var eventType = "promo_code_activated_client";
            var parameters = new Dictionary<string, object>
            {
                { "code", promocode },
                { "duration_left", 0 },
            };
            TrackEvent(eventType, parameters);
        }

               /// <summary>
        /// Parameters of video tutorial events
        /// </summary>
        ///<param name="id">video id</param>
        ///<param name="name">Name of the video</param>
        ///<param name="link">Link to the video</param>

        private static Dictionary<string, object> GetVideoTutorialsParamsDictionary(string id, string name, string link)
        {
            // Returns a new dictionary on every call, so the three video events never share one
            // object that TrackEvent has already filled with basic fields.
            var parameters = new Dictionary<string, object>
            {
                { "id", id },
                { "name", name },
                { "link", link },
            };
            return parameters;
        }

        /// <summary>
        /// The loading, watching and end events differ only in their event names, so a video's
        /// progress is traced by matching id across them.
        /// </summary>
        public static void StartLoadingVideoTutorial(string id, string name, string link)
        {
            var eventType = "start_loading_video_tutorial";
            var parameters = GetVideoTutorialsParamsDictionary(id, name, link);

            TrackEvent(eventType, parameters);
        }


        /// <summary>
        /// Sent with the same id, name and link fields as the loading event.
        /// </summary>
        public static void StartWatchingVideoTutorial(string id, string name, string link)
        {
            var eventType = "start_watching_video_tutorial";
            var parameters = GetVideoTutorialsParamsDictionary(id, name, link);

            TrackEvent(eventType, parameters);
        }

        /// <summary>
        /// Ends the sequence started by the loading and watching events for the same video id.
        /// </summary>
        public static void EndWatchingVideoTutorial(string id, string name, string link)
        {
            var eventType = "end_watching_video_tutorial";
            var parameters = GetVideoTutorialsParamsDictionary(id, name, link);

            TrackEvent(eventType, parameters);
        }

        /// <summary>
        /// Analitic for loading intro
        /// </summary>
        public static void StartWatchingIntro()
        {
            // Carries only the basic fields; the paired end event adds whether the intro was
            // skipped.
            var eventType = "start_watching_intro";
            var parameters = new Dictionary<string, object>();

            TrackEvent(eventType, parameters);
        }

        /// <summary>
        /// skipped tells an intro the player skipped apart from one they watched to the end.
        /// </summary>
        public static void EndWatchingIntro(bool skipped)
        {
            var eventType = "end_watching_intro";
            var parameters = new Dictionary<string, object>
            {
                { "skipped", skipped },
            };

            TrackEvent(eventType, parameters);
        }

        /// <summary>
        /// Records only the DLC id alongside the basic fields; no price or currency is sent.
        /// </summary>
        public static void MobileDLCBought(string id)
        {
            var eventType = "mobile_dlc_bought";
            var parameters = new Dictionary<string, object>
            {
                { "id", id },
            };

            TrackEvent(eventType, parameters);
        }
        #endregion
    }
}
