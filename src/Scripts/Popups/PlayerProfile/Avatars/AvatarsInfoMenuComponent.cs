/*
 * Runs the avatar picker in the player profile. Start wires the apply button and LoadInfo requests
 * the avatar list from the server. The result comes back through OnAvatarsInfoLoaded, which needs
 * Init to have supplied the rank panel first. It fills the scroll list, and each tile selection
 * then reports back through OnSelectedAvatarChanged. Applying sends a change request and blocks
 * the button until FinishRequest. OnAvatarChanged commits the new avatar to the shared user state.
 * Every state change ends in CheckIfApplyButtonIsAvailable.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Popups.PlayerProfile.Avatars
{
    public class AvatarsInfoMenuComponent : MonoBehaviour
    {
        [SerializeField] 
        private GameObject _descriptionAvatarParent;

        [SerializeField] 
        private Text _descriptionAvatarText;

        [SerializeField] 
        private Button _applyAvatarButton;
        
        [SerializeField]
        private Transform _playerRankInfoPanelParent;
        

        [SerializeField]
        private AvatarsScrollControllerComponent _scrollControllerComponent;
        
        
        private PlayerRankInfoPanel _playerRankInfoPanel;

        
        private ProfileAvatarsInfo.AvatarInfo _chosenAvatarInfo;

        private string _changedAvatarId;
        private string _currentAvatarId;

        /// <summary>
        /// Set while a change request is pending, so the apply button stays disabled until
        /// FinishRequest.
        /// </summary>
        private bool _isRequestInprocess;

        private void Start()
        {
            _applyAvatarButton.onClick.AddListener(ChangeAvatar);

            LoadInfo();
        }

        public void LoadInfo()
        {
            MainMenuManager.Instance.ConnectionHandler.GetMyAvatars();

            // Description stays hidden until a tile is selected.
            _descriptionAvatarParent.SetActive(false);
        }

        public void Init(PlayerRankInfoPanel playerRankInfoPanel)
        {
            _playerRankInfoPanel = playerRankInfoPanel;   
        }

        public void FinishRequest()
        {
            _isRequestInprocess = false;

            CheckIfApplyButtonIsAvailable();
        }

        public void OnAvatarsInfoLoaded(string currentAvatarId, List<ProfileAvatarsInfo.AvatarInfo> avatarsList)
        {
            _currentAvatarId = currentAvatarId;

            _playerRankInfoPanel.UpdateUser((UserState) GlobalManager.Instance.Requests["userstate"]);
            
            _scrollControllerComponent.FillData(avatarsList, OnSelectedAvatarChanged);
            // The current-avatar marker follows the avatar stored in userstate, while the apply
            // check uses the currentAvatarId passed in.
            _scrollControllerComponent.SetCurrentAvatar(((UserState)GlobalManager.Instance.Requests["userstate"]).Avatar);

            CheckIfApplyButtonIsAvailable();
        }
        
        private void OnSelectedAvatarChanged(bool selected, ProfileAvatarsInfo.AvatarInfo avatarInfo)
        {
            _descriptionAvatarParent.SetActive(selected);

            // Kept even on deselection. Only the description panel and its text depend on the
            // selected flag.
            _chosenAvatarInfo = avatarInfo;
            if (selected)
            {
                _descriptionAvatarText.text = Strings.Instance.GetString(_chosenAvatarInfo.UId);
            }
            
            CheckIfApplyButtonIsAvailable();
        }
        
        private void ChangeAvatar()
        {
            if (_chosenAvatarInfo != null)
            {
                // Remembers which avatar was requested, so OnAvatarChanged commits that one even
                // if the selection changes before the reply.
                _changedAvatarId = _chosenAvatarInfo.UId;

                MainMenuManager.Instance.ConnectionHandler.ChangeAvatar(_changedAvatarId);
                _isRequestInprocess = true;
            }
            
            CheckIfApplyButtonIsAvailable();
        }

        public void OnAvatarChanged()
        {
            _currentAvatarId = _changedAvatarId;
            
            var userState = (UserState) GlobalManager.Instance.Requests["userstate"];
            userState.UpdateProfileAvatar(_currentAvatarId);
            
            _playerRankInfoPanel.UpdateUser((UserState) GlobalManager.Instance.Requests["userstate"]);
            _scrollControllerComponent.SetCurrentAvatar(_currentAvatarId);
            
            CheckIfApplyButtonIsAvailable();
        }

        private void CheckIfApplyButtonIsAvailable()
        {
            if (_isRequestInprocess)
            {
                _applyAvatarButton.interactable = false;
                return;
            }

            if (_chosenAvatarInfo != null              
                && _currentAvatarId != _chosenAvatarInfo.UId
                && _chosenAvatarInfo.IsActive)
            {
                _applyAvatarButton.interactable = true;
            }
            else
            {
                _applyAvatarButton.interactable = false;
            }
        }
    }
}
