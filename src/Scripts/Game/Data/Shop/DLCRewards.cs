/*
 * Facade over an AbstractDLCRewardsInfo: Init parses the JSON into a NonSteamDLCRewardsInfo, and
 * each property forwards to it.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Game.Data.Shop
{
	public class DLCRewards
	{			
		/// <summary>
		/// Null until Init runs; every property reads through it, so Init must be called first.
		/// </summary>
		AbstractDLCRewardsInfo _info;	

		public DLCRewards()
		{
		}

		/// <summary>
		/// Returns the info object's own list, so changes made by one caller are seen by later
		/// readers.
		/// </summary>
		public List<DLCCardReward> Modules
		{
			get
			{
				return _info.Modules;
			}
		}

		public List<DLCCardReward> Cards
		{
			get
			{
				return _info.Cards;
			}
		}

		public List<string> ShirtNames
		{
			get
			{
				return _info.ShirtNames;
			}
		}

		public int Boosters
		{
			get
			{
				return _info.Boosters;
			}
		}

		public int Scrap
		{
			get
			{
				return _info.Scrap;
			}
		}

		public int HeroLevels
		{
			get
			{
				return _info.HeroLevels;
			}
		}

		public int RaidTickets
		{
			get
			{
				return _info.RaidTickets;
			}
		}

		public List<DLCCardReward> BonusModules
		{
			get
			{
				return _info.BonusModules;
			}
		}

		public List<DLCCardReward> BonusCards
		{
			get
			{
				return _info.BonusCards;
			}
		}

		public List<string> BonusShirtNames
		{
			get
			{
				return _info.BonusShirtNames;
			}
		}

		public int BonusBoosters
		{
			get
			{
				return _info.BonusBoosters;
			}
		}

		public int BonusScrap
		{
			get
			{
				return _info.BonusScrap;
			}
		}

		public int BonusHeroLevels
		{
			get
			{
				return _info.BonusHeroLevels;
			}
		}

		public int BonusRaidTickets
		{
			get
			{
				return _info.BonusRaidTickets;
			}
		}

		public void Init(JSONObject json)
		{
			// Each call builds a fresh info object, so calling Init again replaces rather than
			// merges earlier rewards.
			_info = new NonSteamDLCRewardsInfo();
			_info.Init(json);
		}
	}
}
