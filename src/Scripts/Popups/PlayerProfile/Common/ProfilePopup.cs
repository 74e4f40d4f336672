using Assets.Dependencies;
using Assets.Scripts.Achievements;
using Assets.Scripts.AssetManagement;
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Friends;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Popups.PlayerProfile.Common
{
    public class ProfilePopup : MonoBehaviour
    {
        public Avatars.AvatarsInfoMenuComponent AvatarsMenu;

        public Progress.ProfileInfoMenuComponent ProfileInfoMenu;

        [SerializeField]
        private Button _closeButton;

        [SerializeField]
        private Button _chatButton;

        [SerializeField]
        private Button _optionsButton;

        [SerializeField]
        private Button _gameCenterButton;

        [SerializeField]
        private Button _googlePlayServicesButton;

        [SerializeField]
        private Transform _playerRankInfoPanelParent;

        private PlayerRankInfoPanel _playerRankInfoPanel;

        private void Awake()
        {
            AvatarsMenu.gameObject.SetActive(false);
            ProfileInfoMenu.gameObject.SetActive(false);

            UpdateMobileAchievementsButtons();

            _closeButton.onClick.AddListener(Close);
            if (_chatButton != null)
            {
                _chatButton.gameObject.SetActive(false);
                _chatButton.onClick.AddListener(() => UnitySingleton<ChatController>.Instance.SocialButtonPress());
            }

            if (_optionsButton != null)
            {
                _optionsButton.onClick.AddListener(
                    () => SimpleSingleton<PopupController>.Instance.ShowOptionsPopup());
            }

            if (_gameCenterButton != null)
            {
                _gameCenterButton.onClick.AddListener(MobileAchievementsManager.ShowAchievements);
            }

            if (_googlePlayServicesButton != null)
            {
                _googlePlayServicesButton.onClick.AddListener(MobileAchievementsManager.ShowAchievements);
            }

            GlobalRoot.Instance.EventsManager.Subscribe(Events.EventTypes.MainSocketDisconnect, OnDisconnect);
        }

        private void OnDestroy()
        {
            GlobalRoot.Instance.EventsManager.Unsubscribe(Events.EventTypes.MainSocketDisconnect, OnDisconnect);
            ProfileHeroLevelsInfo.OnReconnectEvent.RemoveListener(OnReconnect);
        }

        private void OnDisconnect(Events.CustomObject customObject)
        {
            ProfileHeroLevelsInfo.OnReconnectEvent.AddListener(OnReconnect);
        }

        private void OnReconnect()
        {
            ProfileHeroLevelsInfo.OnReconnectEvent.RemoveListener(OnReconnect);
            UpdateUserInfo();

            if (AvatarsMenu.gameObject.activeInHierarchy)
            {
                AvatarsMenu.LoadInfo();
            }

            if (ProfileInfoMenu.gameObject.activeInHierarchy)
            {
                ProfileInfoMenu.LoadInfo();
            }
        }

        private void Start()
        {
            var obj = Instantiate(SimpleSingleton<ResourceManager>.Instance.Load("popups", "PlayerRankInfoPanel"));
            obj.transform.SetParent(_playerRankInfoPanelParent);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            _playerRankInfoPanel = obj.GetComponent<PlayerRankInfoPanel>();
            _playerRankInfoPanel.Init(ShowOrHideAvatars);
            AvatarsMenu.Init(_playerRankInfoPanel);
            UpdateUserInfo();
        }

        private void UpdateUserInfo()
        {
            var userState = (UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"];
            _playerRankInfoPanel.UpdateUser(userState);
        }

        private void ShowOrHideAvatars()
        {
            var showAvatars = !AvatarsMenu.gameObject.activeInHierarchy;
            AvatarsMenu.gameObject.SetActive(showAvatars);
            ProfileInfoMenu.gameObject.SetActive(!showAvatars);
        }

        public void Close()
        {
            if (AvatarsMenu.gameObject.activeInHierarchy)
            {
                AvatarsMenu.gameObject.SetActive(false);
                ProfileInfoMenu.gameObject.SetActive(true);
                _playerRankInfoPanel.ChangeSelectedState();
            }
            else
            {
                DestroyPopup();
            }
        }

        private void DestroyPopup()
        {
            DestroyImmediate(gameObject);
            SimpleSingleton<PopupController>.Instance.UpdateT(0);
        }

        public void SetAvatarsMode()
        {
            AvatarsMenu.gameObject.SetActive(true);
        }

        public void SetProfileMode()
        {
            ProfileInfoMenu.gameObject.SetActive(true);
        }

        public void SetFactionInProgressMenu(string faction)
        {
            ProfileInfoMenu.SetFactionInProgressMenu(faction);
        }

        private void Update()
        {
            UpdateMobileAchievementsButtons();
        }

        void UpdateMobileAchievementsButtons()
        {
            var isCordova = false;
            var isAndroid = false;

#if UNITY_IPHONE
            isCordova = true;
#elif UNITY_ANDROID
            isAndroid = true;
#endif

            if (_gameCenterButton != null)
            {
                _gameCenterButton.gameObject.SetActive(isCordova && MobileAchievementsManager.IsAuthenticated());
            }

            if (_googlePlayServicesButton != null)
            {
                _googlePlayServicesButton.gameObject.SetActive(isAndroid && MobileAchievementsManager.IsAuthenticated());
            }
        }
    }
}
