/*
 * Stores guest-login state in CustomPlayerPrefs as 0/1 integer flags and a name string, and saves
 * after each setter write. It also queues prompts that urge a guest to register by email.
 * CheckPopupsForGuestLogin enqueues the same AreYouSurePopup several times, each with a show
 * condition that the popup controller evaluates later. The triggers are a finished tutorial,
 * reaching rank 10, 20 or 25, and a completed real purchase. Each prompt also requires that no
 * account email exists and that HomeScene or ModeSelectionScene is loaded. OnOpenPopup fills in
 * localized texts and routes the yes button to email registration.
 */
using System;
using Assets.Scripts.AssetManagement;
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Localization;
using Assets.Scripts.Serialization;
using Assets.Scripts.UI.Panels;
using Assets.Scripts.Popups;
using Assets.Scripts.Game.Tutorial;
using Assets.Scripts.Game.Data;

using UnityEngine;

namespace Assets.Scripts.ClientServerInteraction.ConnectorsToServer {
	public class GuestLoginSettings : SimpleSingleton<GuestLoginSettings> {
		public const string GUEST_LOGIN_ENABLED = "guest_login_enabled";
		public const string GUEST_LOGIN_NAME_KEY = "guest_login_name";
		public const string GUEST_LOGIN_PLAYER_WANTS_TO_LOGIN = "guest_login_player_wants_to_login";
		public const string GUEST_LOGIN_WAS_LAST = "guest_login_was_last";

		/// <summary>
		/// A rank prompt is queued only while the current rank is below its threshold, and it shows
		/// only when the rank equals that threshold. Rank 15 queues the 20 and 25 prompts but not
		/// the 10 prompt.
		/// </summary>
		private const int FIRST_LEVEL_WHEN_NEED_TO_SHOW_POPUP = 25;
		private const int SECOND_LEVEL_WHEN_NEED_TO_SHOW_POPUP = 20;
		private const int THIRD_LEVEL_WHEN_NEED_TO_SHOW_POPUP = 10;

		private bool _needToCreateNewLogin;

		public void CheckPopupsForGuestLogin() {
			// GuestLoginMode returns true, so the checks below always run.
			if (!GuestLoginMode && !GuestLoginEnabled && !SimpleSingleton<MobileLoginSettings>.Instance.MobileLoginEnabled) {
				return;
			}

			// The show conditions below test this state's Rank and HaveAccountEmail.
			UserState state = (UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"];

			// The tutorial prompt is queued only while tutorial games are unfinished. It shows
			// once they are finished, MainMenuManager exists and no tutorial is active.
			if (!UnitySingleton<MainMenuManager>.Instance.TutorialGamesFinished) {
				SimpleSingleton<PopupController>.Instance.AddPopupToQueue("AreYouSurePopup", false, OnOpenPopup,
				() => UnitySingleton<MainMenuManager>.HasInstance() && UnitySingleton<MainMenuManager>.Instance.TutorialGamesFinished &&
				!SimpleSingleton<TutorialsController>.Instance.IsTutorialActive() && !state.HaveAccountEmail && IsThisSceneGoodToShowPopup());
			}

			if (state.Rank < FIRST_LEVEL_WHEN_NEED_TO_SHOW_POPUP) {
				SimpleSingleton<PopupController>.Instance.AddPopupToQueue("AreYouSurePopup", false, OnOpenPopup,
				() => state.Rank == FIRST_LEVEL_WHEN_NEED_TO_SHOW_POPUP && !state.HaveAccountEmail && IsThisSceneGoodToShowPopup());
			}

			if (state.Rank < SECOND_LEVEL_WHEN_NEED_TO_SHOW_POPUP) {
				SimpleSingleton<PopupController>.Instance.AddPopupToQueue("AreYouSurePopup", false, OnOpenPopup,
				() => state.Rank == SECOND_LEVEL_WHEN_NEED_TO_SHOW_POPUP && !state.HaveAccountEmail && IsThisSceneGoodToShowPopup());
			}

			if (state.Rank < THIRD_LEVEL_WHEN_NEED_TO_SHOW_POPUP) {
				SimpleSingleton<PopupController>.Instance.AddPopupToQueue("AreYouSurePopup", false, OnOpenPopup,
				() => state.Rank == THIRD_LEVEL_WHEN_NEED_TO_SHOW_POPUP && !state.HaveAccountEmail && IsThisSceneGoodToShowPopup());
			}

			//if need to show popup for real purchase
			if (!PlayerPrefs.HasKey("real_purchase_completed") || PlayerPrefs.GetInt("real_purchase_completed") != 1)
			{
				// Queued unless the purchase flag is already 1. The prompt shows once that flag
				// becomes 1.
				SimpleSingleton<PopupController>.Instance.AddPopupToQueue("AreYouSurePopup", false, OnOpenPopup,
				() => PlayerPrefs.HasKey("real_purchase_completed") && PlayerPrefs.GetInt("real_purchase_completed") == 1 && !state.HaveAccountEmail && IsThisSceneGoodToShowPopup());
			}
		}

		private bool IsThisSceneGoodToShowPopup() {
			return (SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() == "HomeScene" || SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() == "ModeSelectionScene");
		}

		private void OnOpenPopup(GameObject popup) {
				AreYouSurePopup popupScript = popup.GetComponent<AreYouSurePopup>();

				popupScript.CaptionString = LocalizationHelper.GetString("txt_ui_Auth_p_SA_cap",CaseTranslator.Case.AsIs);
				popupScript.ContentString = LocalizationHelper.GetString("txt_ui_Auth_p_SA_txt",CaseTranslator.Case.AsIs);
				// The yes button opens the email registration popup through
				// AreYouSurePopup_OnYesClick.
				popupScript.YesClick += AreYouSurePopup_OnYesClick;

		}

		private void AreYouSurePopup_OnYesClick(AreYouSurePopup none) {
			SimpleSingleton<PopupController>.Instance.ShowRegisterUserByEmailPopup();
		}

		public bool GuestLoginMode { get { return true; } }
		public bool GuestLoginEnabled {
			get {
				// When the flag is set, the next read clears the wish to log in, generates a new
				// guest name and enables guest login, all before the stored value is returned.
				if (_needToCreateNewLogin) {
					GuestLoginPlayerWantsToLogin = false;
					CreateGuestLoginName();
					CustomPlayerPrefs.SetInt(GUEST_LOGIN_ENABLED, 1);
					_needToCreateNewLogin = false;
				}

				// A missing key defaults to GuestLoginMode, which is 1.
				if (!CustomPlayerPrefs.HasKey(GUEST_LOGIN_ENABLED)) {
					CustomPlayerPrefs.SetInt(GUEST_LOGIN_ENABLED, GuestLoginMode ? 1 : 0);
				}
				return CustomPlayerPrefs.GetInt(GUEST_LOGIN_ENABLED) == 1;
			}
			set {
				CustomPlayerPrefs.SetInt(GUEST_LOGIN_ENABLED, value ? 1 : 0);
				CustomPlayerPrefs.Save();
			}
		}
		public bool GuestLoginPlayerWantsToLogin {
			get {
				return CustomPlayerPrefs.HasKey(GUEST_LOGIN_PLAYER_WANTS_TO_LOGIN) &&
					   CustomPlayerPrefs.GetInt(GUEST_LOGIN_PLAYER_WANTS_TO_LOGIN) == 1;
			}
			set {
				CustomPlayerPrefs.SetInt(GUEST_LOGIN_PLAYER_WANTS_TO_LOGIN, value ? 1 : 0);
				CustomPlayerPrefs.Save();
			}
		}

		public string GuestLoginName {
			get {
				// A missing or empty stored name triggers generation, so this getter always
				// returns the generated or stored value.
				if (!CustomPlayerPrefs.HasKey(GUEST_LOGIN_NAME_KEY) || string.IsNullOrEmpty(CustomPlayerPrefs.GetString(GUEST_LOGIN_NAME_KEY))) {
					CreateGuestLoginName();
				}
				return CustomPlayerPrefs.GetString(GUEST_LOGIN_NAME_KEY);
			}
			set {
				CustomPlayerPrefs.SetString(GUEST_LOGIN_NAME_KEY, value);
				CustomPlayerPrefs.Save();
			}
		}

		public bool WasLastLoginInGuestAccount {
			get {
				return CustomPlayerPrefs.HasKey(GUEST_LOGIN_WAS_LAST) &&
					   CustomPlayerPrefs.GetInt(GUEST_LOGIN_WAS_LAST) == 1;
			}
			set {
				CustomPlayerPrefs.SetInt(GUEST_LOGIN_WAS_LAST, value ? 1 : 0);
				CustomPlayerPrefs.Save();
			}
		}

		public void CreateGuestLoginName() {
			System.Random rnd = new System.Random();
			Guid guid = Guid.NewGuid();
			RuntimePlatform platform = Application.platform;
			// The name concatenates the platform name, the GUID text and a number from 0 to 999,
			// since Next excludes its upper bound. The setter persists and saves it.
			var newGuestLoginName = platform.ToString() + guid + rnd.Next(0, 1000);
			GuestLoginName = newGuestLoginName;
		}
	}
}
