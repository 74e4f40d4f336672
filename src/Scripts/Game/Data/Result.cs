/*
 * Parses the end-of-match payload and applies it to client state. Init reads the result string,
 * faction and raid reward collections, money, hero experience and level, the opponent and the old
 * and new rank snapshots, and marks the result as received. Perfom first checks for a skipped
 * tutorial. If it is not skipped, Perfom copies the new rank into the shared user state. For a
 * live, non-replay match it also updates the hero's decks, money, rewards and win/loss statistics.
 * It always ends with GameManager.GameFinished.
 */
using System.Collections.Generic;
using Assets.Scripts.Analytics;
using Assets.Scripts.ClientServerInteraction;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.Scenes;
using Assets.Scripts.Game.Enums;
using Assets.Scripts.Raid;
using UnityEngine;

namespace Assets.Scripts.Game.Data
{
	public class Result : BaseResponse
	{
		public override Interfaces.IResponse Init(JSONObject json)
		{
			json.GetField(ref this._raiting, BaseResponse.TYPE_KEY_RAITING, delegate(string s)
			{
				this._raiting = 0;
			});
			// A missing state key clears Res, which is the same field.
			json.GetField(ref this._state, BaseResponse.TYPE_KEY_STATE, (string s) => { Res = null; });
			// The reward collections are built straight from their JSON sub-objects.
			this._rewardsCollection = new RewardCollection(json[BaseResponse.TYPE_KEY_FACTION_REWARDS]);
			this._raidRewards = new RewardCollection(json[BaseResponse.TYPE_KEY_REWARDS]);
			this._money = json[BaseResponse.TYPE_KEY_MONEY];
			json.GetField(ref this._oldLevel, BaseResponse.TYPE_KEY_OLD_LEVEL, delegate(string s)
			{
				this._oldLevel = 0.0;
			});
			// The -1 defaults act as "absent": Perfom updates hero experience only when both this
			// and the level are non-negative.
			json.GetField(ref this._exp, BaseResponse.TYPE_KEY_EXP, delegate(string s)
			{
				this._exp = -1;
			});
			json.GetField(ref this._level, BaseResponse.TYPE_KEY_LEVEL, delegate(string s)
			{
				this._level = -1.0;
			});
			// The opponent is built through the prototype registered as "userstate". When the key
			// is missing or null, _enemy keeps its current value, which is null on a fresh
			// instance from CreateInstance.
			if (json.HasField(BaseResponse.TYPE_KEY_ENEMY) && !json[BaseResponse.TYPE_KEY_ENEMY].IsNull)
			{
				this._enemy = (UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"].Create(json[BaseResponse.TYPE_KEY_ENEMY], false);
			}
			// A rank is null when absent, and Perfom copies the new rank only when it is non-null.
			if (json.HasField(BaseResponse.TYPE_KEY_OLD_RANK) && !json[BaseResponse.TYPE_KEY_OLD_RANK].IsNull)
			{
				this.OldRank = new State();
				this.OldRank.Init(json[BaseResponse.TYPE_KEY_OLD_RANK]);
			}
			else
			{
				this.OldRank = null;
			}
			if (json.HasField(BaseResponse.TYPE_KEY_NEW_RANK) && !json[BaseResponse.TYPE_KEY_NEW_RANK].IsNull)
			{
				this.NewRank = new State();
				this.NewRank.Init(json[BaseResponse.TYPE_KEY_NEW_RANK]);
			}
			else
			{
				this.NewRank = null;
			}
			json.GetField(ref this._type, BaseResponse.TYPE_KEY_TYPE, delegate(string s)
			{
				this._type = null;
			});
			// Set only here, so HasResult is true once Init has run.
			this._hasResult = true;
			return this;
		}

		public Dictionary<string, int> CardRewards
		{
			get
			{
				return this._rewardsCollection.CardRewards;
			}
		}

		public int GetCreditsReward()
		{
			return this._rewardsCollection.GetCreditsReward();
		}

		public Result.State OldRank { get; set; }

		public int GetScrapReward()
		{
			return this._rewardsCollection.GetScrapReward();
		}

		public Result.State NewRank { get; set; }

		private void Start()
		{
		}

		private void Update()
		{
		}

		public string Res
		{
			get
			{
				return this._state;
			}
			set
			{
				this._state = value;
			}
		}

		public double OldLevel
		{
			get
			{
				return this._oldLevel;
			}
		}

		public double Level
		{
			get
			{
				return this._level;
			}
		}

		public bool HasResult
		{
			get
			{
				return this._hasResult;
			}
		}

		public override Interfaces.IResponse CreateInstance()
		{
			return new Result();
		}

		public override void Perfom()
		{
			// When the tutorial is skipped, the connection is closed and the home scene loaded.
			// Rewards, statistics and GameFinished are all bypassed.
			if (NoSingleton<GameManager>.HasInstance() && NoSingleton<GameManager>.Instance.SkipTutorial)
			{
				if (NoSingleton<GameManager>.HasInstance())
				{
					NoSingleton<GameManager>.Instance.CloseConnection();
				}
				UnitySingleton<SceneLoader>.Instance.GoToNextScene("HomeScene");
				return;
			}
			UserState userState = SimpleSingleton<GlobalManager>.Instance.Requests["userstate"] as UserState;
			// The rank is copied only when the user state exists, a new rank was sent and the
			// connection handler reports interaction enabled.
			if (userState != null && this.NewRank != null && NoSingleton<GameManager>.Instance.ConnectionHandler.InteractionEnabled())
			{
				userState.StarsMax = this.NewRank.StarsMax;
				userState.Stars = this.NewRank.Stars;
				userState.Rank = this.NewRank.Rank;
			}
			// Spectators and replays skip the opponent, hero, money, reward and statistics
			// updates, but still reach GameFinished.
			if (!NoSingleton<GameManager>.Instance.IsSpectator && !NoSingleton<GameManager>.Instance.IsReplayGame)
			{
				UnitySingleton<MainMenuManager>.Instance.LastOpponent = this._enemy;
				if (this._exp >= 0 && this._level >= 0.0)
				{
					// Every deck whose hero has the player's hero name is updated, so several
					// decks can share one hero's progress.
					string heroName = NoSingleton<GameManager>.Instance.HeroesList[NoSingleton<GameManager>.Instance.PlayerIndex].Hero.HeroUnit.Hero.Name;
					AvailableDecks availableDecks = (AvailableDecks)SimpleSingleton<GlobalManager>.Instance.Requests["out.availablecollections"];
					foreach (Deck deck in availableDecks.AllDecks)
					{
						if (deck.Hero.Name == heroName)
						{
							deck.Hero.CurExp = this._exp;
							deck.Hero.LevelWithExp = this._level;
						}
					}
				}
				userState.UpdateMoney(this._money);
				// In a raid, raid rewards go to the raid map. Otherwise they are merged into the
				// faction rewards and granted together below.
				if (NoSingleton<GameManager>.Instance.RaidFlag)
				{
					if (SimpleSingleton<RaidManager>.Instance.Map != null)
					{
						SimpleSingleton<RaidManager>.Instance.Map.AddReward(this._raidRewards);
						// Any result other than "winner", including "loser" or null, counts as a
						// defeat.
						if (this.Res == "winner")
						{
							SimpleSingleton<RaidManager>.Instance.Map.Statistics.AddVictory();
						}
						else
						{
							SimpleSingleton<RaidManager>.Instance.Map.Statistics.AddDefeat();
						}
						SimpleSingleton<RaidManager>.Instance.Map = SimpleSingleton<RaidManager>.Instance.Map;
					}
				}
				else
				{
					this._rewardsCollection.Plus(this._raidRewards);
				}
				// Rewards are granted with the game source tag for analytics.
				this._rewardsCollection.AddRewards(ConcreteAnalyticsEvents.GAME_SOURCE);
				if (this.Res == "winner")
				{
					SimpleSingleton<SessionStatistics>.Instance.IncreaseWinCount();
					SimpleSingleton<CrossSessionStatistics>.Instance.IncreaseWinCount();
				}
				else
				{
					SimpleSingleton<SessionStatistics>.Instance.IncreaseFailsCount();
					SimpleSingleton<CrossSessionStatistics>.Instance.IncreaseFailsCount();
				}
				// The match counter rises once per non-spectator, non-replay game, whether it was
				// won or lost.
				SimpleSingleton<SessionStatistics>.Instance.IncreaseMatchesCounter();
			}
			NoSingleton<GameManager>.Instance.GameFinished(this.Res, false);
		}

		/// <summary>
		/// Perfom compares Res against this same literal.
		/// </summary>
		public const string WINNER_KEY = "winner";

		public const string LOOSER_KEY = "loser";

		private int _raiting;

		private string _state;

		private JSONObject _money;

		private bool _hasResult;

		private RewardCollection _rewardsCollection;

		private RewardCollection _raidRewards;

		private int _exp;

		private double _level;

		private double _oldLevel;

		private UserState _enemy;

		/// <summary>
		/// Holds a rank snapshot (rank, stars, maximum stars), each defaulting to 0 when its key
		/// fails. Its Perfom does nothing, so it serves only as data read by Result.
		/// </summary>
		public class State : BaseResponse
		{
			public override Interfaces.IResponse Init(JSONObject json)
			{
				json.GetField(ref this._stars, BaseResponse.TYPE_KEY_STARS, delegate(string s)
				{
					this.Stars = 0;
				});
				json.GetField(ref this._starsMax, BaseResponse.TYPE_KEY_STARS_MAX, delegate(string s)
				{
					this.StarsMax = 0;
				});
				json.GetField(ref this._rank, BaseResponse.TYPE_KEY_RANK, delegate(string s)
				{
					this.Rank = 0;
				});
				return this;
			}

			public int Rank
			{
				get
				{
					return this._rank;
				}
				set
				{
					this._rank = value;
				}
			}

			public int Stars
			{
				get
				{
					return this._stars;
				}
				set
				{
					this._stars = value;
				}
			}

			public int StarsMax
			{
				get
				{
					return this._starsMax;
				}
				set
				{
					this._starsMax = value;
				}
			}

			public override Interfaces.IResponse CreateInstance()
			{
				return new State();
			}

			public override void Perfom()
			{
			}

			private int _rank;

			private int _stars;

			private int _starsMax;
		}
	}
}
