/*
 * A store product for a downloadable start pack, adding ownership, the pack's name and id, and its
 * reward set to the common shop product data. Init fills the base fields, then these three fields,
 * then builds DLCRewards from the same JSON. GetDescriptionText turns those rewards into bulleted,
 * localized text. While the pack is not owned it also appends a colored block of first-purchase
 * bonuses, and setting Owned to true drops that block on the next call.
 */
using Assets.Scripts.Game.Data.Shop;
using Assets.Scripts.Platforms.DLC;
using Assets.Scripts.Engine;
using Assets.Scripts.Popups;
using Assets.Scripts.Localization;

namespace Assets.Scripts.Game.Data
{
	public class StartPackProduct : ShopTabProduct
	{
		public StartPackProduct(string name) : base(name)
		{
		}

		/// <summary>
		/// StoreContent.StartPackItemBought sets this to true for a product whose DLC id matches.
		/// </summary>
		public bool Owned { get { return _owned; } set { _owned = value; } }
		/// <summary>
		/// Null until Init has run.
		/// </summary>
		public DLCRewards Rewards { get { return _rewards; } }
		public string DLCName { get { return _dlcName; } }
		public string DLCId { get { return _dlcId; } }

		/// <summary>
		/// Joins the items type and the index StorePopupUtils gives for the pack name, e.g. type
		/// "additional_content" with index 2 gives "additional_content_2".
		/// </summary>
		public override string ItemCode { get { return (ItemsType + "_" + StorePopupUtils.GetItemCodeIndexByName(DLCName)); } }

		bool _owned;
		DLCRewards _rewards;

		string _dlcName = string.Empty;
		string _dlcId = string.Empty;

		public override void Init(JSONObject json)
		{
			base.Init(json);
			json.GetField(ref _owned, "owned", s => _owned = false);
			json.GetField(ref _dlcName, "dlc_name", s => _dlcName = string.Empty);
			json.GetField(ref _dlcId, "dlc_id", s => _dlcId = string.Empty);

			// A fresh DLCRewards is made on each Init, so a second call replaces the earlier
			// rewards rather than adding to them.
			_rewards = new DLCRewards();
			_rewards.Init(json);
		}

		public string GetNameText()
		{
			// The localized pack label is followed by a colon, e.g. "Captain" becomes "Captain:".
			return (StorePopupUtils.GetLabelByPackName(DLCName) + ":");
		}

		public string GetDescriptionText()
		{
			// Every reward line starts with a newline and a bullet, so a non-empty result begins
			// with a newline; an owned pack with no rewards yields an empty string.
			string result = string.Empty;
			if (Rewards.Boosters > 0)
			{
				result += "\n• " + string.Format(Strings.Instance.GetString("boosters_with_cards"), Rewards.Boosters);
			}

			foreach (DLCCardReward reward in Rewards.Cards)
			{
				// The rarity name is capitalized before it goes into the localized pattern, and a
				// quantity above one is appended, e.g. 3 adds " x3".
				result += "\n• " + string.Format(Strings.Instance.GetString("random_card"), CaseTranslator.Instance.TranslateCase(RarityStorage.Instance.GetName(reward.Quality), CaseTranslator.Case.MakeFirstLetterUpper));
				int q = RarityStorage.Instance.RarityValue(reward.Quality);
				if (reward.Quantity > 1)
				{
					result += " x" + reward.Quantity;
				}
			}
			foreach (DLCCardReward reward in Rewards.Modules)
			{
				result += "\n• " + string.Format(Strings.Instance.GetString("random_module"), CaseTranslator.Instance.TranslateCase(RarityStorage.Instance.GetName(reward.Quality), CaseTranslator.Case.MakeFirstLetterUpper));
				int q = RarityStorage.Instance.RarityValue(reward.Quality);
				if (reward.Quantity > 1)
				{
					result += " x" + reward.Quantity;
				}
			}

			foreach (string shirtName in Rewards.ShirtNames)
			{
				// A shirt named like the pack gets its own localized line keyed by the pack name;
				// any other shirt is shown by its display name in quotes.
				if (shirtName == DLCName)
				{
					result += "\n• " + Strings.Instance.GetString("unique_shirt_" + DLCName);
				}
				else
				{
					result += "\n• " + Strings.Instance.GetString("unique_shirt") + " \"" + ShirtManager.Instance.GetShirtName(shirtName) + "\"";
				}
			}

			if (Rewards.RaidTickets > 0)
			{
				string key = string.Empty;
				// Picks a plural form from the ticket count: 1 gives free_raid_pass_1, and 21
				// gives free_raid_pass_x1 because its last digit is 1 and its tens value is not 1.
				// 23 gives free_raid_pass_2_3_4. Counts 11, 13 and 5 fall to free_raid_pass_many,
				// because either the tens value is 1 or the last digit is outside 1 to 4.
				if (Rewards.RaidTickets == 1) { key = "free_raid_pass_1"; }
				else if ((Rewards.RaidTickets % 10) == 1 && (Rewards.RaidTickets / 10) != 1) { key = "free_raid_pass_x1"; }
				else if ((Rewards.RaidTickets % 10) >= 2 && (Rewards.RaidTickets % 10) <= 4 && (Rewards.RaidTickets / 10) != 1) { key = "free_raid_pass_2_3_4"; }
				else { key = "free_raid_pass_many"; }
				result += "\n• " + string.Format(Strings.Instance.GetString(key), Rewards.RaidTickets);
			}

			if (Rewards.Scrap > 0)
			{
				result += "\n• " + string.Format(Strings.Instance.GetString("scrap_for_cards"), Rewards.Scrap);

			}
			if (Rewards.HeroLevels > 0)
			{
				result += "\n• " + string.Format(Strings.Instance.GetString("increase_hero_level"), Rewards.HeroLevels);
			}

			// Bonus lines are gathered separately and shown only while the pack is not owned.
			if (!_owned)
			{
				string firsBuyBonus = string.Empty;

				if (Rewards.BonusBoosters > 0)
				{
					firsBuyBonus += "\n• " + string.Format(Strings.Instance.GetString("boosters_with_cards"), Rewards.BonusBoosters);
				}
				foreach (DLCCardReward reward in Rewards.BonusCards)
				{
					firsBuyBonus += "\n• " + string.Format(Strings.Instance.GetString("random_card"), CaseTranslator.Instance.TranslateCase(RarityStorage.Instance.GetName(reward.Quality), CaseTranslator.Case.MakeFirstLetterUpper));
					int q = RarityStorage.Instance.RarityValue(reward.Quality);
					if (reward.Quantity > 1)
					{
						firsBuyBonus += " x" + reward.Quantity;
					}
				}
				foreach (DLCCardReward reward in Rewards.BonusModules)
				{
					firsBuyBonus += "\n• " + string.Format(Strings.Instance.GetString("random_module"), CaseTranslator.Instance.TranslateCase(RarityStorage.Instance.GetName(reward.Quality), CaseTranslator.Case.MakeFirstLetterUpper));
					int q = RarityStorage.Instance.RarityValue(reward.Quality);
					if (reward.Quantity > 1)
					{
						firsBuyBonus += " x" + reward.Quantity;
					}
				}

				foreach (string shirtName in Rewards.BonusShirtNames)
				{
					if (shirtName == DLCName)
					{
						firsBuyBonus += "\n• " + Strings.Instance.GetString("unique_shirt_" + DLCName);
					}
					else
					{
						firsBuyBonus += "\n• " + Strings.Instance.GetString("unique_shirt") + " \"" + ShirtManager.Instance.GetShirtName(shirtName) + "\"";
					}
				}

				if (Rewards.BonusRaidTickets > 0)
				{
					string key = string.Empty;
					// Same plural choice as above, applied to the bonus ticket count.
					if (Rewards.BonusRaidTickets == 1) { key = "free_raid_pass_1"; }
					else if ((Rewards.BonusRaidTickets % 10) == 1 && (Rewards.BonusRaidTickets / 10) != 1) { key = "free_raid_pass_x1"; }
					else if ((Rewards.BonusRaidTickets % 10) >= 2 && (Rewards.BonusRaidTickets % 10) <= 4 && (Rewards.BonusRaidTickets / 10) != 1) { key = "free_raid_pass_2_3_4"; }
					else { key = "free_raid_pass_many"; }
					firsBuyBonus += "\n• " + string.Format(Strings.Instance.GetString(key), Rewards.BonusRaidTickets);
				}

				if (Rewards.BonusScrap > 0)
				{
					firsBuyBonus += "\n• " + string.Format(Strings.Instance.GetString("scrap_for_cards"), Rewards.BonusScrap);
				}
				if (Rewards.BonusHeroLevels > 0)
				{
					firsBuyBonus += "\n• " + string.Format(Strings.Instance.GetString("increase_hero_level"), Rewards.BonusHeroLevels);
				}
				// The header and the Unity rich-text color tag are added only when at least one
				// bonus line exists.
				if (!string.IsNullOrEmpty(firsBuyBonus))
				{
					result += ("\n\n<color=#ffb80fff>");
					result += Strings.Instance.GetString("dlc_first_purchase_bonus");
					result += firsBuyBonus;
					result += ("</color>");
				}
			}

			return result;
		}
	}
}
