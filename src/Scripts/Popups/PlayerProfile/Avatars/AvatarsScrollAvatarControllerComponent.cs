/*
 * Drives one avatar tile in the picker. SetParams binds the tile's avatar data, sprite and shared
 * toggle group. It shows the lock overlay for inactive avatars and forwards every toggle change to
 * the picker's callback with this tile's avatar. CheckIfCurrentAvatar shows the "chosen" marker
 * only on the tile whose UId matches.
 */
using Assets.Scripts.Game.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Popups.PlayerProfile.Avatars
{
    public class AvatarsScrollAvatarControllerComponent : MonoBehaviour
    {
        [SerializeField]
        private Image _avatarImage;

        [SerializeField]
        private Image _backgroundImage;
        
        [SerializeField]
        private Image _chosenImage;

        [SerializeField]
        private Image _lockedImage;


        [SerializeField]
        private Toggle _toggle;


        private ProfileAvatarsInfo.AvatarInfo _avatarInfo;
        private System.Action<bool, ProfileAvatarsInfo.AvatarInfo> _onSelectedAvatarChanged;


        public void SetParams(ProfileAvatarsInfo.AvatarInfo avatarInfo,
                              Sprite avatarSprite,
                              ToggleGroup toggleGroup,
                              System.Action<bool, ProfileAvatarsInfo.AvatarInfo> onSelectedAvatarChanged)
        {
            _avatarInfo = avatarInfo;
            _avatarImage.sprite = avatarSprite;
            // Joining the shared ToggleGroup lets the group switch off other tiles when this one
            // turns on.
            _toggle.group = toggleGroup;
            _onSelectedAvatarChanged = onSelectedAvatarChanged;

            _toggle.onValueChanged.AddListener(OnToggleChanged);
            // The chosen marker starts hidden and is set later by CheckIfCurrentAvatar.
            _chosenImage.gameObject.SetActive(false);
            // Locked avatars show the lock image, and the picker refuses to apply them.
            _lockedImage.gameObject.SetActive(!avatarInfo.IsActive);
        }

        private void OnToggleChanged(bool selected)
        {
            _onSelectedAvatarChanged.Invoke(selected, _avatarInfo);
        }

        public void CheckIfCurrentAvatar(string currentAvatarId)
        {
            _chosenImage.gameObject.SetActive(_avatarInfo.UId == currentAvatarId);
        }
    }
}
