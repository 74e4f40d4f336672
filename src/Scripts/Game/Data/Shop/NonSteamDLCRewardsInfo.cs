/*
 * Parses DLC reward JSON into basic rewards, stored in the base class fields, and first purchase
 * bonus rewards, stored in this class. Init walks the "basic_goods" and "first_purchase_bonus"
 * arrays with the same rules, choosing a target by each entry's "stuff_type": counts for boosters,
 * scrap, hero level and raid tickets, names for shirts, and DLCCardReward objects for random
 * modules and cards.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Game.Data.Shop
{
	public class NonSteamDLCRewardsInfo : AbstractDLCRewardsInfo
	{
		List<DLCCardReward> _bonusModules;
		List<DLCCardReward> _bonusCards;
		List<string> _bonusShirtNames;
		int _bonusBoosters;
		int _bonusScrap;
		int _bonusHeroLevels;
		int _bonusRaidTickets;

		public NonSteamDLCRewardsInfo() : base()
		{
			_bonusModules = new List<DLCCardReward>();
			_bonusCards = new List<DLCCardReward>();
			_bonusShirtNames = new List<string>();
		}

		public override List<DLCCardReward> BonusModules
		{
			get
			{
				return _bonusModules;
			}
		}

		public override List<DLCCardReward> BonusCards
		{
			get
			{
				return _bonusCards;
			}
		}

		public override List<string> BonusShirtNames
		{
			get
			{
				return _bonusShirtNames;
			}
		}

		public override int BonusBoosters
		{
			get
			{
				return _bonusBoosters;
			}
		}

		public override int BonusScrap
		{
			get
			{
				return _bonusScrap;
			}
		}

		public override int BonusHeroLevels
		{
			get
			{
				return _bonusHeroLevels;
			}
		}

		public override int BonusRaidTickets
		{
			get
			{
				return _bonusRaidTickets;
			}
		}

		/// <summary>
		/// Lists are appended to while counts are overwritten, so a second Init on the same object
		/// adds the list entries again.
		/// </summary>
		public override void Init(JSONObject allItem)
		{
			// A null argument leaves all lists empty and all counts 0.
			if(allItem == null)
				return;

			//Common rewards
			var bAllItem = allItem["basic_goods"];

			// A missing or non-array section is skipped, so bonus data can be read without basic
			// data.
			if(bAllItem != null && bAllItem.IsArray)
			{
				for(int i = 0; i < bAllItem.Count; i++)
				{
					string type = string.Empty;
					// An entry without "stuff_type" gets an empty type, matches no branch and is
					// ignored.
					bAllItem[i].GetField(ref type, "stuff_type", s => type = string.Empty);

					if(type == "boosters")
					{
						// Scalar counts are overwritten, not summed: two "boosters" entries of 3
						// and 5 leave 5.
						bAllItem[i].GetField(ref _boosters, "quantity", s => _boosters = 0);
					}
					else if(type == "shirt")
					{
						string shirtName = string.Empty;
						bAllItem[i].GetField(ref shirtName, "shirt_name", s => shirtName = string.Empty);
						// Entries with a missing or empty shirt name are skipped.
						if(!string.IsNullOrEmpty(shirtName))
						{
							_shirtNames.Add(shirtName);
						}
					}
					else if(type == "scraps")
					{
						bAllItem[i].GetField(ref _scrap, "quantity", s => _scrap = 0);
					}
					else if(type == "unlock_heroes")
					{
						// Stores the "target_lvl" value rather than a quantity.
						bAllItem[i].GetField(ref _heroLevels, "target_lvl", s => _heroLevels = 0);
					}
					else if(type == "raid_tickets")
					{
						bAllItem[i].GetField(ref _raidTickets, "quantity", s => _raidTickets = 0);
					}
					else if(type == "random_stuff")
					{
						string randomItemType = string.Empty;
						// Only the "module" and "card" item types are kept; any other random item
						// is dropped.
						bAllItem[i].GetField(ref randomItemType, "item_type", s => randomItemType = string.Empty);

						if(randomItemType == "module")
						{
							var module = new DLCCardReward();
							// The reward reads "quality" and "quantity" from this same entry.
							module.Init(bAllItem[i]);
							_modules.Add(module);
						}
						else if(randomItemType == "card")
						{
							var card = new DLCCardReward();
							card.Init(bAllItem[i]);
							_cards.Add(card);
						}
					}
				}
			}

			//Special rewards
			var bSpecialItem = allItem["first_purchase_bonus"];

			// Follows the same rules as the basic section but writes to this class's bonus fields.
			if(bSpecialItem != null && bSpecialItem.IsArray)
			{
				for(int i = 0; i < bSpecialItem.Count; i++)
				{
					string type = string.Empty;
					bSpecialItem[i].GetField(ref type, "stuff_type", s => type = string.Empty);

					if(type == "boosters")
					{
						bSpecialItem[i].GetField(ref _bonusBoosters, "quantity", s => _bonusBoosters = 0);
					}
					else if(type == "shirt")
					{
						string shirtName = string.Empty;
						bSpecialItem[i].GetField(ref shirtName, "shirt_name", s => shirtName = string.Empty);
						if(!string.IsNullOrEmpty(shirtName))
						{
							_bonusShirtNames.Add(shirtName);
						}
					}
					else if(type == "scraps")
					{
						bSpecialItem[i].GetField(ref _bonusScrap, "quantity", s => _bonusScrap = 0);
					}
					else if(type == "unlock_heroes")
					{
						bSpecialItem[i].GetField(ref _bonusHeroLevels, "target_lvl", s => _bonusHeroLevels = 0);
					}
					else if(type == "raid_tickets")
					{
						bSpecialItem[i].GetField(ref _bonusRaidTickets, "quantity", s => _bonusRaidTickets = 0);
					}
					else if(type == "random_stuff")
					{
						string randomItemType = string.Empty;
						bSpecialItem[i].GetField(ref randomItemType, "item_type", s => randomItemType = string.Empty);

						if(randomItemType == "module")
						{
							var module = new DLCCardReward();
							module.Init(bSpecialItem[i]);
							_bonusModules.Add(module);
						}
						else if(randomItemType == "card")
						{
							var card = new DLCCardReward();
							card.Init(bSpecialItem[i]);
							_bonusCards.Add(card);
						}
					}
				}
			}
		}

	}
}
