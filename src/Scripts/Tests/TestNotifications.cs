/*
 * Queues a batch of reward items, built from the inspector fields, in the
 * UserStateModificationItemsStorage singleton when the scene starts, then opens a popup. Every
 * item is added in Start before the popup call, so the storage already holds them when the popup
 * opens. Which popup opens depends on _showSalvagePopup.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.UserStateModification;
using Assets.Scripts.Popups;
using UnityEngine;

namespace Assets.Scripts.Tests
{
	public class TestNotifications : MonoBehaviour
	{
		/// <summary>
		/// When true, Start opens the planet-captured popup instead of the prizes popup.
		/// </summary>
		[SerializeField]
		private bool _showSalvagePopup;

		[SerializeField]
		private string _dlcName = "captain";

		[SerializeField]
		private int _boosters = 3;

		[SerializeField]
		private int _scrap = 10;

		[SerializeField]
		private int _heroesLevel = 20;

		[SerializeField]
		private int _raidTickets = 3;

		[SerializeField]
		[Header("example: battle_hardened")]
		private string[] _shirts = new string[] { "battle_hardened" };

		[Header("example: annu_u_DraugesCohort")]
		[SerializeField]
		private string[] _cardsList = new string[] { "annu_u_DraugesCohort" };

		[Header("example: cons_mod_givesubvertedmerc ")]
		[SerializeField]
		private string[] _modulesList = new string[] { "cons_mod_givesubvertedmerc" };

		private void Start()
		{
			// The DLC reward item is added without any check, before the count-based items.
			UnitySingleton<UserStateModificationItemsStorage>.Instance.AddItem(new DLCRewardsModificationItem(_dlcName));
			// Count-based items like this one are skipped when their count is zero or negative.
			if (_boosters > 0)
			{
				UnitySingleton<UserStateModificationItemsStorage>.Instance.AddItem(new BoostersModificationItem(_boosters));
			}
			string[] shirts = _shirts;
			foreach (string text in shirts)
			{
				// The flag is true for each shirt whose name differs from _dlcName; with the
				// defaults, "battle_hardened" differs from "captain", so it is true.
				UnitySingleton<UserStateModificationItemsStorage>.Instance.AddItem(new NewShirtModificationItem(text, text != _dlcName));
			}
			if (_scrap > 0)
			{
				UnitySingleton<UserStateModificationItemsStorage>.Instance.AddItem(new ScrapModificationItem(_scrap));
			}
			UnitySingleton<UserStateModificationItemsStorage>.Instance.AddItem(new CreditsModificationItem(_scrap));
			if (_heroesLevel > 0)
			{
				UnitySingleton<UserStateModificationItemsStorage>.Instance.AddItem(new CommandersLevelUpModificationItem(_heroesLevel));
			}
			if (_raidTickets > 0)
			{
				UnitySingleton<UserStateModificationItemsStorage>.Instance.AddItem(new RaidPassModificationItem(_raidTickets));
			}
			if (_showSalvagePopup)
			{
				// Both reward collections are passed with empty dictionaries.
				SimpleSingleton<PopupController>.Instance.ShowPlanetCapturedPopup(new RewardCollection(_scrap, 4, 10, new Dictionary<string, int>()), new RewardCollection(20, 20, 20, new Dictionary<string, int>()));
			}
			else
			{
				SimpleSingleton<PopupController>.Instance.ShowPrizesPopup();
			}
		}
	}
}
