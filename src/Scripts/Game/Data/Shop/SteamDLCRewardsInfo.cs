/*
 * Reads a DLC reward description from a JSON object that holds an "items" array. Each entry is
 * sorted by its "stuff_type" into the boosters, scrap, hero-level and raid-ticket counts, the
 * shirt-name list, and the module and card reward lists kept by the base class. Init must run
 * before those values are read. Every bonus property of this variant reports nothing, so its
 * first-purchase extras are always empty.
 */
using System.Collections.Generic;

using Assets.Scripts.Game.Data.Shop;
using UnityEngine;

namespace Assets.Scripts.Game.Data.Shop
{
	public class SteamDLCRewardsInfo : AbstractDLCRewardsInfo
	{
		public SteamDLCRewardsInfo() : base() { }

		/// <summary>
		/// A null argument, or an "items" value that is missing or not an array, returns at once
		/// and leaves all values as they were.
		/// </summary>
		public override void Init(JSONObject allItem)
		{
			if (allItem == null)
			{
				return;
			}
			JSONObject items = allItem["items"];
			if ((object)items == null || !items.IsArray)
			{
				return;
			}

			for (int i = 0; i < items.Count; i++)
			{
				string type = string.Empty;

				// Entries whose stuff_type matches none of the branches below are skipped.
				items[i].GetField(ref type, "stuff_type", s => type = string.Empty);
				if (type == "boosters")
				{
					// Counts are assigned, not added, so two "boosters" entries with quantities 3
					// and then 5 leave 5; scrap, hero levels and raid tickets behave the same way.
					items[i].GetField(ref _boosters, "quantity", s => _boosters = 0);
				}
				else if (type == "shirt")
				{
					string shirtName = string.Empty;
					items[i].GetField(ref shirtName, "shirt_name", s => shirtName = string.Empty);

					// Empty shirt names are dropped, while non-empty ones pile up across entries,
					// unlike the counts.
					if (!string.IsNullOrEmpty(shirtName))
					{
						_shirtNames.Add(shirtName);
					}
				}
				else if (type == "scraps")
				{
					items[i].GetField(ref _scrap, "quantity", s => _scrap = 0);
				}
				else if (type == "unlock_heroes")
				{
					items[i].GetField(ref _heroLevels, "target_lvl", s => _heroLevels = 0);
				}
				else if (type == "raid_tickets")
				{
					items[i].GetField(ref _raidTickets, "quantity", s => _raidTickets = 0);
				}
				else if (type == "random_stuff")
				{
					string randomItemType = string.Empty;
					items[i].GetField(ref randomItemType, "item_type", s => randomItemType = string.Empty);
					// The whole entry object goes to DLCCardReward.Init; an item_type other than
					// module or card adds nothing.
					if (randomItemType == "module")
					{
						DLCCardReward r = new DLCCardReward();
						r.Init(items[i]);
						_modules.Add(r);
					}
					else if (randomItemType == "card")
					{
						DLCCardReward r = new DLCCardReward();
						r.Init(items[i]);
						_cards.Add(r);
					}
				}
			}
		}
		public override List<DLCCardReward> BonusModules
		{
			get
			{
				// Each read returns a new empty list, so a caller that changes it does not affect
				// this object.
				return (new List<DLCCardReward>());
			}
		}

		public override List<DLCCardReward> BonusCards
		{
			get
			{
				return (new List<DLCCardReward>());
			}
		}
		public override List<string> BonusShirtNames
		{
			get
			{
				return (new List<string>());
			}
		}

		public override int BonusBoosters { get { return 0; } }

		public override int BonusScrap { get { return 0; } }

		public override int BonusHeroLevels { get { return 0; } }

		public override int BonusRaidTickets { get { return 0; } }
	}
}
