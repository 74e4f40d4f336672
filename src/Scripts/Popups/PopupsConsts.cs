/*
 * Holds the asset names that PopupController uses: the collection every prefab is loaded from, the
 * two backdrop prefabs created with each popup, and one prefab name per popup. Each Show method
 * passes one of these names to ShowPopupByName, so every name must match a prefab in the popups
 * collection.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Popups
{
	public class PopupsConsts
	{
		/// <summary>
		/// Passed to ResourceManager for every popup prefab load and for both backdrop
		/// instantiations.
		/// </summary>
		public const string POPUPS_COLLECTION_NAME = "popups";

        public const string PROFILE_COLLECTION_NAME = "profile";

		/// <summary>
		/// Instantiated with every popup and kept active. UpdateT destroys it once its popup is
		/// gone.
		/// </summary>
		public const string BlockPrefabName = "BGBlocker";

	    /// <summary>
	    /// Instantiated with every popup; deactivated when the popup is shown with fade off.
	    /// </summary>
	    public const string UIBlockPrefabName = "BG";

        /// <summary>
        /// Opened by ShowOptionsPopup.
        /// </summary>
        public const string OptionsPopupName = "p_options_menu_2";

	    /// <summary>
	    /// Opened by ShowInGameOptionsPopup; ShowOptionsPopup opens OptionsPopupName.
	    /// </summary>
	    public const string OptionsInGamePopupName = "p_options_menu";

        public const string InvalidLoginPopupName = "Pop_up_IncorrectEmail";

        public const string SettingsPopupName = "Pop_up_settings";

		/// <summary>
		/// Shown with a DeckManager as user data and with fade off.
		/// </summary>
		public const string CreateDeckPopupName = "CreateDeckPopup";

		public const string EditDeckPopupName = "EditDeckPopup";

		public const string RemoveDeckPopupName = "RemoveDeckPopup";

		public const string RarityTipPopup = "RarityTipPopup";

		public const string EditDeckFinishPopupName = "EditDeckFinishedPopup";

		public const string DisconnectPopupName = "DisconnectPopup";

		/// <summary>
		/// PopupController opens at most one of these at a time, checked through
		/// LeaveFeedbackPopup; ReportBugPopupName follows the same rule through ReportBugPopup.
		/// </summary>
		public const string LeaveFeedbackPopupName = "FeedbackPopup";

        public const string ReportBugPopupName = "ReportBugPopup";

		public const string PrizesPopupName = "PrizesPopup";

        public const string SpecialOffersPopup = "Pop_up_SpecialOffer";

		public const string LoadingPopupName = "LoadingPopup";

        public const string LoadingPopup2Name = "LoadingPopup2";

		public const string RaidPopupName = "Pop_up_raid";

        public const string AreYouSurePopupName = "AreYouSurePopup";

        public const string FriendInvitePopupName = "Pop_Up_FriendRequest";

        public const string DuelInvitePopupName = "Pop_Up_DuelRequest";

        public const string NotificationCenterPopupName = "Pop_up_NotificationCenter";

		/// <summary>
		/// Shared by both ShowInformationPopup overloads; the one taking text also sets it on
		/// InformationPopup.
		/// </summary>
		public const string InformationPopupName = "Information";

        public const string TopListPopupName = "Pop_up_TopList";

        public const string GamesListPopupName = "Pop_up_ListOfGames";

        public const string WelcomePopupName = "Pop_Up_FeedbackTools";

        public const string NewSessionPopupName = "Pop_Up_NewSession";

        public const string PurchaseInProgressPopupName = "Pop_Up_Purchase";

        public const string RaidSurrenderPopupName = "Pop_Up_ExitRaid";

        /// <summary>
        /// Its prefab must carry SalvagePopupController, which receives the current and bonus
        /// rewards.
        /// </summary>
        public const string PlanetCapturedPopupName = "Pop_up_Salvage";

        public const string RaidSummaryPopupName = "Pop_up_RaidSummary";

        public const string RaidExplanationPopupName = "Pop_Up_RaidExplanation";

        public const string RaidSalvagePopupName = "Pop_up_SalvageRaid";

        public const string RecommendPopupName = "Pop_Up_RequestReview";

        public const string IncorrectPromocodePopupName = "Pop_Up_SorryNoIncorrectPromo";

        public const string ShopPopupName = "Pop_up_Stor";

        public const string HeroInfoPopupName = "Pop_up_HeroInfo";

        public const string EnterEmailPopupName = "EnterEmail";

        public const string ChangeLogPopupName = "Pop_Up_ChangeLog";

        public const string FinishSeasonPopupName = "Pop_Up_SeasonFinish";

        /// <summary>
        /// Opened by ShowNotificationPopup, which expects ShowFullMessagePopup on the root.
        /// </summary>
        public const string SystemMessagePopupName = "SystemMessagePopup";

        public const string RestorePasswordPopupName = "RestorePasswordPopup";

        public const string MergeToSteamPopupName = "MergeToSteamPopup";

        /// <summary>
        /// This and the four social names below are all opened without fade.
        /// </summary>
        public const string SocialMainWindowPopupName = "SocialMainWindowPopup";

        public const string SocialRemoveFriendPopupName = "SocialRemoveFriendPopup";

        public const string SocialAddFriendPopupName = "SocialAddFriendPopup";

        public const string SocialDuelInvitePopupName = "SocialDuelInvitePopup";

        public const string SocialChatWindowPopupName = "SocialChatWindowPopup";

        public const string StartPackBoughtPopupName = "StartPack";

        public const string NickNamePolicyPopupName = "Pop_Up_NickNamePolicy";

        public const string ChangeNamePopupName = "Pop_Up_ChangeNickname";

        public const string MentorshipRulesPopupName = "Pop_Up_MentorshipRules";

        public const string MentorshipConfirmedPopupName = "Pop_Up_MentorshipConfirmed";

        public const string SorryTraineePopupName = "Pop_Up_SorryTrainee";

        public const string InformationWithTitlePopupName = "InformationWithTitle";

        public const string RaidPopupForKeysName = "Pop_Up_TicketRaid";

        public const string DeckBuilderTutorialPopupName = "DeckBuilderTutorialPopup";

        public const string RateMe = "Pop_Up_RateMe";

        public const string RateMeThanks = "Pop_Up_LikeIt";

        /// <summary>
        /// Opened by both ShowWikiPopup and ShowLorePopup, always without fade.
        /// </summary>
        public const string WikiPopupName = "WikiPopup";

        public const string HistoryPopupName = "HistoryPopup";

        public const string LorePopupName = "LorePopup";
        
        public const string VideoTutorialPopupName = "Pop_Up_VideoTutorial";

        public const string RegisterUserByEmailPopupName = "Pop_up_New_User";

        /// <summary>
        /// ShowProfileAvatarsPopup opens this and then calls SetProfileMode on its ProfilePopup.
        /// </summary>
        public const string ProfilePopupName = "Pop_Up_Profile";

		public const string PlayerRankInfoPanelName = "PlayerRankInfoPanel";

        public const string NewMissionsListPopup = "MissionsListPopup";

        /// <summary>
        /// Opened without fade by ShowInfoAboutQuestPopup, which passes the quest to
        /// NewMissionInfoPopup.Init.
        /// </summary>
        public const string NewMissionInfoPopup = "MissionInfoPopup";

        private static Dictionary<PopupType, string> _popups;

    }
}
