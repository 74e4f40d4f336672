/*
 * Shows the player's name, localized rank, avatar and either credit or scrap balance, and can add
 * a notification widget. Start makes sure the avatar image is clickable and opens the profile
 * avatars popup. The owner calls Init once to set up the notification and choose whether money or
 * scrap is visible. UpdateUser refreshes the texts and avatar from a UserState whenever it is
 * called. Update runs every frame and locks the avatar button while
 * GameConfig.BlockOpenProfileButton is set.
 */
using Assets.Scripts.AssetManagement;
using Assets.Scripts.Configs;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Popups;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Core.ButtonCommands;
using Assets.Scripts.UI.Core.UiInfluence;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game
{
    /// <summary>
    /// Таблица/панелька с информацией о пользователе (основная - ранг, имя, картинка, плюс опциональные фичи - 
    /// нотификация и информация по средствам
    /// </summary>
    public class RankInfoPanel : MonoBehaviour
    {
        public Text Name;
        public Text Rank;
        public Text MoneyInfo;
        public Text ScrapInfo;
        public Image RankImage;
        public Button RankImageButton;
        public GameObject Notification;
        public GameObject NotificationNode;
        public GameObject MoneyObject;
        public GameObject RankObject;
        public GameObject ScrapObject;

        private bool _createNotification;
        private bool _showMoneyInsteadOfRank;

        /// <summary>
        /// Start this instance.
        /// </summary>
        private void Start()
        {
            // If no button is assigned in the inspector, the code reuses a Button already on the
            // avatar's GameObject or adds one. Transition.None keeps an added button from tinting
            // the avatar, and after this block RankImageButton is never null.
            if (RankImageButton == null)
            {
                RankImageButton = RankImage.gameObject.GetComponent<Button>();
                if (RankImageButton == null)
                {
                    RankImageButton = RankImage.gameObject.AddComponent<Button>();
                    RankImageButton.transition = Selectable.Transition.None;
                }
            }
            RankImageButton.onClick.AddListener(() =>
            {
                // The popup opens when no hyperspace effect instance exists or when the effect is
                // not playing. Clicks during the effect are ignored.
                if (!UnitySingleton<GlobalHyperspaceEffect>.HasInstance() ||
                    !UnitySingleton<GlobalHyperspaceEffect>.Instance.IsPlaying())
                    SimpleSingleton<PopupController>.Instance.ShowProfileAvatarsPopup();
            });
        }

        /// <summary>
        /// Init the specified userActionsBinder, createNotification, showMoneyInsteadOfRank and showScrapInsteadOfMoney.
        /// </summary>
        /// <param name="userActionsBinder">User actions binder.</param>
        /// <param name="createNotification">If set to <c>true</c> create notification.</param>
        /// <param name="showMoneyInsteadOfRank">If set to <c>true</c> show money instead of rank.</param>
        /// <param name="showScrapInsteadOfMoney">If set to <c>true</c> show scrap instead of money.</param>
        public void Init(IUserActionsBinder userActionsBinder, bool createNotification, bool showMoneyInsteadOfRank, bool showScrapInsteadOfMoney)
        {
            _createNotification = createNotification;
            _showMoneyInsteadOfRank = showMoneyInsteadOfRank;

            // Это для нотификаций
            if (_createNotification)
            {
                // The notification button's press is routed through the binder to the
                // OpenNotificationCenterPopup command instead of a local listener.
                var notif = GameObject.Instantiate(Notification);
                var btn = notif.GetComponentInChildren<Button>();
                
                userActionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(btn), ButtonCommandTypes.OpenNotificationCenterPopup);

                // After reparenting, the scale, anchors and position are reset so the widget sits
                // at the centre of NotificationNode at its natural size.
                notif.transform.SetParent(NotificationNode.transform);
                notif.GetComponent<RectTransform>().localScale = Vector3.one;
                notif.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
                notif.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
                notif.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);
            }

            // Exactly one of the money and scrap objects ends up active. A field left unassigned
            // is skipped, not treated as an error.
            if (showScrapInsteadOfMoney)
            {
                if (MoneyObject != null)
                    MoneyObject.SetActive(false);
                if (ScrapObject != null)
                    ScrapObject.SetActive(true);
            }
            else
            {
                if (ScrapObject != null)
                    ScrapObject.SetActive(false);
                if (MoneyObject != null)
                    MoneyObject.SetActive(true);
            }
        }

        /// <summary>
        /// Updates the user.
        /// </summary>
        /// <param name="user">User.</param>
        public void UpdateUser(UserState user)
        {
            Name.text = user.Name;
            // For rank 3 this shows "<rank name> (3)". A rank of -1 shows the name text alone,
            // with no number.
            Rank.text = SimpleSingleton<RanksStorage>.Instance.GetRankName(user.Rank) + (user.Rank == -1 ? string.Empty : " (" + user.Rank + ")");

            if (RankImage != null)
            {
                string avatar = user.Avatar;
                // An empty avatar key leaves the current sprite in place rather than clearing it.
                if (!string.IsNullOrEmpty(avatar))
                    RankImage.sprite = SimpleSingleton<ResourceManager>.Instance.Load<Sprite>("profile", avatar);
            }

            if (MoneyInfo != null)
                MoneyInfo.text = user.GetMoneyBudget("credits") + string.Empty;
            if (ScrapInfo != null)
                ScrapInfo.text = user.GetMoneyBudget("scrap") + string.Empty;
        }

        /// <summary>
        /// Update this instance.
        /// </summary>
        private void Update()
        {
            // This is re-read every frame, so a change to the config flag takes effect at once. It
            // relies on Start having set RankImageButton.
            RankImageButton.interactable = !SimpleSingleton<GameConfig>.Instance.BlockOpenProfileButton;
        }
    }
}
