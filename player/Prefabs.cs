using Assets.Scripts.Missions.NewMissions;
using Assets.Scripts.Popups;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// What the popup prefabs hold on their roots that nothing asks for by type: the component each prefab's
    /// content is driven by; also those that the opener asks for, so that a probe of every open popup for one kind
    /// (PopupController.ShowLeaveFeedbackPopup) does not grow that kind on them.
    /// </summary>
    public static class Prefabs
    {
        public static void Register()
        {
            Resources.RegisterPrefab(PopupsConsts.OptionsPopupName, typeof(OptionsPopupController));
            Resources.RegisterPrefab(PopupsConsts.OptionsInGamePopupName, typeof(OptionsPopupController));
            Resources.RegisterPrefab(PopupsConsts.SettingsPopupName, typeof(SettingsPopupController));
            Resources.RegisterPrefab(PopupsConsts.WikiPopupName, typeof(LorePopup));
            Resources.RegisterPrefab(PopupsConsts.AreYouSurePopupName, typeof(AreYouSurePopup));
            Resources.RegisterPrefab(PopupsConsts.LeaveFeedbackPopupName, typeof(LeaveFeedbackPopup));
            Resources.RegisterPrefab(PopupsConsts.ReportBugPopupName, typeof(ReportBugPopup));
            Resources.RegisterPrefab(PopupsConsts.NewMissionsListPopup, typeof(NewMissionsListPopup));
            Resources.RegisterPrefab(PopupsConsts.InvalidLoginPopupName, typeof(InformationPopup));
            Resources.RegisterPrefab(PopupsConsts.InformationPopupName, typeof(InformationPopup));
            Resources.RegisterPrefab(PopupsConsts.DisconnectPopupName, typeof(DisconnectPopup));
            Resources.RegisterPrefab(PopupsConsts.LoadingPopupName, typeof(Assets.Scripts.Game.LoadingPopup));
            Resources.RegisterPrefab(PopupsConsts.RestorePasswordPopupName, typeof(RestorePopupController));
            Resources.RegisterPrefab(PopupsConsts.RegisterUserByEmailPopupName, typeof(Assets.Scripts.Popups.SecuredAccount.RegisterUserByEmailPopup));
            Resources.RegisterPrefab(PopupsConsts.MergeToSteamPopupName, typeof(MergeToSteamPopupController));
            Resources.RegisterPrefab(PopupsConsts.CreateDeckPopupName, typeof(Assets.Scripts.Game.CreateDeckPopupController));
            Resources.RegisterPrefab(PopupsConsts.EditDeckFinishPopupName, typeof(Assets.Scripts.Game.EditDeckFinishPopupController));
            Resources.RegisterPrefab(PopupsConsts.RemoveDeckPopupName, typeof(Assets.Scripts.Game.RemoveDeckPopup));
            Resources.RegisterPrefab(PopupsConsts.ShopPopupName, typeof(StorePopup));
            // Battle (issue 8): the result and rewards popup at the end of a match.
            Resources.RegisterPrefab(PopupsConsts.PrizesPopupName, typeof(PrizesPopup), typeof(Assets.Scripts.Game.UserStateModification.UserStateModificationPopupController));
            // Matchmaking (issue 9): the deck-unfit popup of the play commands, the duel invitation.
            Resources.RegisterPrefab(PopupsConsts.EditDeckPopupName, typeof(Assets.Scripts.Game.EditDeckPopupController));
            Resources.RegisterPrefab(PopupsConsts.DuelInvitePopupName, typeof(Assets.Scripts.Game.DuelInvitePopupController));
            Resources.RegisterPrefab(PopupsConsts.SocialDuelInvitePopupName, typeof(Assets.Scripts.Game.Friends.DuelInviteController));
            // Matchmaking (issue 9): the running games list and its rows.
            Resources.RegisterPrefab(PopupsConsts.GamesListPopupName, typeof(Assets.Scripts.Game.PopupControllers.GamesListPopupController));
            Resources.RegisterPrefab("Duel", typeof(Assets.Scripts.Game.PopupControllers.GameContent));
        }
    }
}
