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
            Resources.RegisterPrefab(PopupsConsts.ShopPopupName, typeof(StorePopup), typeof(StorePopupButtons));
            Resources.RegisterPrefab(PopupsConsts.TopListPopupName, typeof(TopListPopup));
            Resources.RegisterPrefab(PopupsConsts.ChangeNamePopupName, typeof(ChangeNamePopupController));
            Resources.RegisterPrefab(PopupsConsts.NotificationCenterPopupName, typeof(Assets.Scripts.Game.NotificationCenterPopupController));

            // Deck builder: a row of the deck's card list.
            Resources.RegisterPrefab("CardButtonPrefab", typeof(RectTransform), typeof(UnityEngine.UI.Button),
                typeof(Assets.Scripts.UI.SceneContollers.DeckBuilder.CreateCardButton));

            // Tooling: the starter-pack reward popup that StarterPackPopupTester opens.
            Resources.RegisterPrefab(PopupsConsts.StartPackBoughtPopupName, typeof(StartPackBoughtPopup));

            // Home screen, popups and settings
            Resources.RegisterPrefab(PopupsConsts.NewSessionPopupName, typeof(Assets.Scripts.NewSessionPopup));
            Resources.RegisterPrefab(PopupsConsts.RateMe, typeof(RateMePopup));
            Resources.RegisterPrefab(PopupsConsts.SystemMessagePopupName, typeof(ShowFullMessagePopup));
            Resources.RegisterPrefab("NewsPrefab2", typeof(RectTransform), typeof(CanvasGroup), typeof(UnityEngine.UI.ContentSizeFitter), typeof(Assets.Scripts.Game.NewsElement));

            // Raid
            Resources.RegisterPrefab(PopupsConsts.RaidPopupName, typeof(RaidEnterPopup));
            Resources.RegisterPrefab(PopupsConsts.RaidPopupForKeysName, typeof(TicketRaidPopup));
            Resources.RegisterPrefab(PopupsConsts.RaidExplanationPopupName, typeof(RaidExplanationPopup));
            Resources.RegisterPrefab(PopupsConsts.RaidSurrenderPopupName, typeof(Assets.Scripts.Game.PopupControllers.RaidDeclinePopupController));
            Resources.RegisterPrefab(PopupsConsts.PrizesPopupName, typeof(PrizesPopup), typeof(Assets.Scripts.Game.UserStateModification.UserStateModificationPopupController));
            Resources.RegisterPrefab(PopupsConsts.PlanetCapturedPopupName, typeof(SalvagePopupController));
            Resources.RegisterPrefab(PopupsConsts.RaidSummaryPopupName, typeof(RaidSummaryPopup));
            Resources.RegisterPrefab("CardPrefab", typeof(Assets.Scripts.Game.GameCardPreview), typeof(Assets.Scripts.Game.GameCompositeCard));
            Resources.RegisterPrefab(PopupsConsts.RaidSalvagePopupName, typeof(SalvageTotalPopupController), typeof(CanvasHorizontalScrollController));

            // Deck builder: the enlarged card that a right click or a long touch shows.
            Resources.RegisterPrefab("CardPreviewPopup", typeof(Assets.Scripts.Game.PopupControllers.DeckCardPreviewPopupController));
            // Deck builder: the lock effect under a collection card's limit image (in the deck, or all copies in it).
            Resources.RegisterPrefab("EffectLock", typeof(Assets.A_A_Test_place.Script.EffectSkeleton), typeof(Assets.Scripts.Game.LockSpriteSelector));

            // Shop: the purchase progress popup and its close button.
            Resources.RegisterPrefab(PopupsConsts.PurchaseInProgressPopupName, typeof(PurchaseInProgressPopup), typeof(PurchaseInProgressButtons));
            // Rarity tip, opened by the booster opener's question mark.
            Resources.RegisterPrefab(PopupsConsts.RarityTipPopup, typeof(Assets.Scripts.UI.SceneContollers.Popups.RarityPopupRoot));
            // Promo codes: the refusal popup (the prizes popup is the raid's, above).
            Resources.RegisterPrefab(PopupsConsts.IncorrectPromocodePopupName, typeof(IncorrectPromocodePopup));

            // Tutorials: the tutorial's pointer arrow effect.
            Resources.RegisterPrefab("TutorialMenu", typeof(Assets.Scripts.UI.SceneContollers.Splash.TutorialMenuRoot));
            Resources.RegisterPrefab("tire_tutor", typeof(Assets.A_A_Test_place.Script.EffectSkeleton), typeof(Assets.Scripts.Game.Tutorial.TutorialArrowController));

            // Matchmaking: the deck-unfit popup of the play commands, the duel invitation.
            Resources.RegisterPrefab(PopupsConsts.EditDeckPopupName, typeof(Assets.Scripts.Game.EditDeckPopupController));
            Resources.RegisterPrefab(PopupsConsts.DuelInvitePopupName, typeof(Assets.Scripts.Game.DuelInvitePopupController));
            Resources.RegisterPrefab(PopupsConsts.SocialDuelInvitePopupName, typeof(Assets.Scripts.Game.Friends.DuelInviteController));
            // Matchmaking: the wait for the challenged friend in the game scene (a probe for the chat window grows no chat on it).
            Resources.RegisterPrefab(PopupsConsts.LoadingPopup2Name, typeof(Assets.Scripts.Game.LoadingPopup2));
            // Matchmaking: the running games list and its rows.
            Resources.RegisterPrefab(PopupsConsts.GamesListPopupName, typeof(Assets.Scripts.Game.PopupControllers.GamesListPopupController));
            Resources.RegisterPrefab("Duel", typeof(Assets.Scripts.Game.PopupControllers.GameContent));

            // Weekly card offers and the season's end: their popups.
            Resources.RegisterPrefab(PopupsConsts.SpecialOffersPopup, typeof(Assets.Scripts.UI.SceneContollers.Popups.WeeklyCardsPopupRoot));
            Resources.RegisterPrefab(PopupsConsts.FinishSeasonPopupName, typeof(SeasonFinishPopup));
            // Referral codes: the popup that confirms the mentorship.
            Resources.RegisterPrefab(PopupsConsts.MentorshipConfirmedPopupName, typeof(MentorshipConfirmedPopup));
            // Friends: the social popups (the friends window, adding and removing a friend, the chat), the
            // friend request and a row of their lists.
            Resources.RegisterPrefab(PopupsConsts.SocialMainWindowPopupName, typeof(Assets.Scripts.Game.Friends.FriendsWindowController));
            Resources.RegisterPrefab(PopupsConsts.SocialAddFriendPopupName, typeof(Assets.Scripts.Game.Friends.AddFriendWindowController));
            Resources.RegisterPrefab(PopupsConsts.SocialRemoveFriendPopupName, typeof(Assets.Scripts.Game.Friends.RemoveFriendWindowController));
            Resources.RegisterPrefab(PopupsConsts.SocialChatWindowPopupName, typeof(RectTransform), typeof(Assets.Scripts.Game.Friends.ChatWindowController));
            Resources.RegisterPrefab(PopupsConsts.FriendInvitePopupName, typeof(Assets.Scripts.Game.FriendInvitePopupController));
            Resources.RegisterPrefab("FriendPrefab", typeof(UnityEngine.UI.Toggle), typeof(Assets.Scripts.Game.Friends.FriendInfo));
            // Lore: the history popup, a tip that closes like the other popups (Escape, a press outside, its close button).
            Resources.RegisterPrefab(PopupsConsts.HistoryPopupName, typeof(Assets.Scripts.UI.SceneContollers.Popups.RarityPopupRoot));
            // The season's end: the change log that the season-finish popup opens, a tip that closes the same way.
            Resources.RegisterPrefab(PopupsConsts.ChangeLogPopupName, typeof(Assets.Scripts.UI.SceneContollers.Popups.RarityPopupRoot));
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

    /// <summary>
    /// The shop prefab's buttons, sent to the popup's methods (persistent listeners set in the editor): close, buy the
    /// selected item, go to the booster opener.
    /// </summary>
    public class StorePopupButtons : MonoBehaviour
    {
        private void Awake()
        {
            var popup = GetComponent<StorePopup>();
            popup.CloseButton.onClick.AddListener(popup.CloseRequest);
            popup.OpenBuyPopupButton.onClick.AddListener(popup.SendBuyRequest);
            popup.OpenPackButton.onClick.AddListener(popup.OpenBoosters);
        }
    }

    /// <summary>A booster tile of the shop: its toggle selects the tile's product (a persistent listener set in the editor).</summary>
    public class BoosterTileToggle : MonoBehaviour
    {
        private void Awake()
        {
            var tile = GetComponent<BoosterInfo>();
            tile.BoosterState.onValueChanged.AddListener(tile.OnChangeBoosterState);
        }
    }

    /// <summary>The purchase progress popup's close button, sent to its CloseClick (a persistent listener set in the editor).</summary>
    public class PurchaseInProgressButtons : MonoBehaviour
    {
        private void Awake()
        {
            var popup = GetComponent<PurchaseInProgressPopup>();
            popup.CloseButton.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(popup.CloseClick);
        }
    }

    /// <summary>The settings' special-codes tab's check button, sent to the popup's CheckPromoCode (a persistent listener set in the editor).</summary>
    public class PromoCodeCheckButton : MonoBehaviour
    {
        private void Awake()
        {
            GetComponent<UnityEngine.UI.Button>().onClick.AddListener(GetComponentInParent<SettingsPopupController>().CheckPromoCode);
        }
    }
}
