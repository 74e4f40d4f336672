using Assets.Scripts.MenuControllers.PlayMenu;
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
            Resources.RegisterPrefab(PopupsConsts.EditDeckFinishPopupName, typeof(Assets.Scripts.Game.EditDeckFinishPopupController), typeof(ConfirmCancelButtons));
            Resources.RegisterPrefab(PopupsConsts.RemoveDeckPopupName, typeof(Assets.Scripts.Game.RemoveDeckPopup), typeof(ConfirmCancelButtons));
            Resources.RegisterPrefab(PopupsConsts.ShopPopupName, typeof(StorePopup));
            Resources.RegisterPrefab(PopupsConsts.TopListPopupName, typeof(TopListPopup));
            Resources.RegisterPrefab(PopupsConsts.ChangeNamePopupName, typeof(ChangeNamePopupController));
            Resources.RegisterPrefab(PopupsConsts.NotificationCenterPopupName, typeof(Assets.Scripts.Game.NotificationCenterPopupController));

            // Deck builder (issue 6): a row of the deck's card list.
            Resources.RegisterPrefab("CardButtonPrefab", typeof(RectTransform), typeof(UnityEngine.UI.Button),
                typeof(Assets.Scripts.UI.SceneContollers.DeckBuilder.CreateCardButton));

            // Tooling (issue 13): the starter-pack reward popup that StarterPackPopupTester opens.
            Resources.RegisterPrefab(PopupsConsts.StartPackBoughtPopupName, typeof(StartPackBoughtPopup));

            // Home screen, popups and settings (issue 5)
            Resources.RegisterPrefab(PopupsConsts.NewSessionPopupName, typeof(Assets.Scripts.NewSessionPopup));
            Resources.RegisterPrefab(PopupsConsts.RateMe, typeof(RateMePopup));
            Resources.RegisterPrefab(PopupsConsts.SystemMessagePopupName, typeof(ShowFullMessagePopup));
            Resources.RegisterPrefab("NewsPrefab2", typeof(RectTransform), typeof(CanvasGroup), typeof(UnityEngine.UI.ContentSizeFitter), typeof(Assets.Scripts.Game.NewsElement));

            // Raid (issue 10)
            Resources.RegisterPrefab(PopupsConsts.RaidPopupName, typeof(RaidEnterPopup));
            Resources.RegisterPrefab(PopupsConsts.RaidPopupForKeysName, typeof(TicketRaidPopup));
            Resources.RegisterPrefab(PopupsConsts.RaidExplanationPopupName, typeof(RaidExplanationPopup));
            Resources.RegisterPrefab(PopupsConsts.RaidSurrenderPopupName, typeof(Assets.Scripts.Game.PopupControllers.RaidDeclinePopupController));
            Resources.RegisterPrefab(PopupsConsts.PrizesPopupName, typeof(PrizesPopup), typeof(Assets.Scripts.Game.UserStateModification.UserStateModificationPopupController));
            Resources.RegisterPrefab(PopupsConsts.PlanetCapturedPopupName, typeof(SalvagePopupController));
            Resources.RegisterPrefab(PopupsConsts.RaidSummaryPopupName, typeof(RaidSummaryPopup));
            Resources.RegisterPrefab("CardsAndUnits/CardPrefab", typeof(Assets.Scripts.Game.GameCardPreview), typeof(Assets.Scripts.Game.GameCompositeCard));
            Resources.RegisterPrefab(PopupsConsts.RaidSalvagePopupName, typeof(SalvageTotalPopupController), typeof(CanvasHorizontalScrollController));
        }
    }

    /// <summary>
    /// A confirmation prefab's two buttons, whose clicks the prefab sends to its root's ConfirmClick and CancelClick
    /// (persistent listeners set in the editor).
    /// </summary>
    public class ConfirmCancelButtons : MonoBehaviour
    {
        public UnityEngine.UI.Button ConfirmButton;
        public UnityEngine.UI.Button CancelButton;

        private void Awake()
        {
            ConfirmButton.onClick.AddListener(() => SendMessage("ConfirmClick"));
            CancelButton.onClick.AddListener(() => SendMessage("CancelClick"));
        }
    }
}
