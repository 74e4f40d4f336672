/*
 * Base for DLC reward data: subclasses fill the protected fields and lists in Init, then readers
 * use the plain properties for the basic rewards and the abstract Bonus members for the subclass's
 * own bonus set.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Game.Data.Shop
{
	public abstract class AbstractDLCRewardsInfo
	{
		protected int _boosters;
		protected int _scrap;
		protected int _heroLevels;
		protected int _raidTickets;
		protected List<DLCCardReward> _modules;
		protected List<DLCCardReward> _cards;
		protected List<string> _shirtNames;

		public abstract List<DLCCardReward> BonusModules { get; }
		public abstract List<DLCCardReward> BonusCards { get; }
		public abstract List<string> BonusShirtNames { get; }
		public abstract int BonusBoosters { get; }
		public abstract int BonusScrap { get; }
		public abstract int BonusHeroLevels { get; }
		public abstract int BonusRaidTickets { get; }

		/// <summary>
		/// The lists start empty rather than null, so Init can append to them directly and readers
		/// get an empty list when nothing was parsed.
		/// </summary>
		public AbstractDLCRewardsInfo()
		{
			_modules = new List<DLCCardReward>();
			_cards = new List<DLCCardReward>();
			_shirtNames = new List<string>();
		}

		/// <summary>
		/// Expected to fill the protected fields; the base class itself never calls it.
		/// </summary>
		public abstract void Init(JSONObject json);

		public List<DLCCardReward> Modules
		{
			get
			{
				return _modules;
			}
		}

		public List<DLCCardReward> Cards
		{
			get
			{
				return _cards;
			}
		}

		public List<string> ShirtNames
		{
			get
			{
				return _shirtNames;
			}
		}

		public int Boosters
		{
			get
			{
				return _boosters;
			}
		}

		public int Scrap
		{
			get
			{
				return _scrap;
			}
		}

		public int HeroLevels
		{
			get
			{
				return _heroLevels;
			}
		}

		public int RaidTickets
		{
			get
			{
				return _raidTickets;
			}
		}
	}
}
