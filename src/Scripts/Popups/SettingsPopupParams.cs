/*
 * Holds the settings popup's layout values and maps each ButtonType to the GameObject name of its
 * button. The static constructor picks positions by Versions.IsSmallScreen and builds the map
 * before any static member is first used. GetButtonByType then finds a button in a given array by
 * exact name.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using UnityEngine;

namespace Assets.Scripts.Popups
{
	public class SettingsPopupParams
	{
		public const int SeparatorOffsetY = 90;
		public static int FirstButtonPosY; 
		public static int ButtonsOffsetY;

		public const float PeriodOfAskingInfoAboutReferals = 10f;

		private const string AccountButtonName = "btn_account";
		private const string GraphicsButtonName = "btn_graf";
		private const string SoundButtonName = "btn_sound";
		private const string CustomisationButtonName = "btn_customisation";
		private const string PrivacyButtonName = "btn_privacy";
		private const string LanguageButtonName = "btn_language";
		private const string SpecialCodesButtonName = "btn_special_codes";

		private const string GraphicsSountdButtonName = "btn_graf/sounds";

		public enum ButtonType
		{
			Account,
			Graphics,
			GraphicsSound,
			Sound,
			Customisation,
			Privacy,
			Language,
			SpecialCodes
		}

		static SettingsPopupParams()
		{
			// Small screens start at -110 with 220 between buttons. Other screens start at 140 and
			// reuse SeparatorOffsetY (90) as the spacing.
			FirstButtonPosY = !Versions.IsSmallScreen ? 140 : -110;
			ButtonsOffsetY = !Versions.IsSmallScreen ? SeparatorOffsetY : 220;

			// _buttons is declared below, but the static constructor runs before GetButtonByType
			// can read it.
			_buttons = new Dictionary<ButtonType, string>
			{
				{ButtonType.Account, AccountButtonName},
				{ButtonType.Graphics, GraphicsButtonName},
				{ButtonType.GraphicsSound, GraphicsSountdButtonName},
				{ButtonType.Sound, SoundButtonName},
				{ButtonType.Customisation, CustomisationButtonName},
				{ButtonType.Privacy, PrivacyButtonName},
				{ButtonType.Language, LanguageButtonName},
				{ButtonType.SpecialCodes, SpecialCodesButtonName}
			};
		}

		private static Dictionary<ButtonType, string> _buttons;

		public static GameObject GetButtonByType(ButtonType type, GameObject[] allButtons)
		{
			// All eight enum values are in the map, so this fails only for a value cast from an
			// integer outside the enum.
			if (_buttons.ContainsKey(type))
			{
				// Returns the first object whose name matches exactly, or null if none does.
				foreach (var btt in allButtons)
				{
					if (btt.name == _buttons[type])
					{
						return btt;
					}
				}
			}

			return null;
		}
	}
}
