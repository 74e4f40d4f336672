/*
 * Applies the server's answer to an avatar change. The answer goes through the open profile
 * popup's avatars menu or, when none is open, directly to the cached user state. On success it
 * then announces a user state update.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Events;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Popups;
using Assets.Scripts.Popups.PlayerProfile.Common;

namespace Assets.Scripts.Game.Data
{
    /// <summary>
    /// Result of an avatar change; rc 0 is success. The open profile popup commits the choice and
    /// re-enables its apply button; without a popup the user state takes the new avatar directly.
    /// </summary>
    public class ProfileChangeAvatar : BaseResponse
    {
        private int _rc;
        private string _avatarId;

        public ProfileChangeAvatar()
        {
        }

        public int Rc
        {
            get { return _rc; }
        }

        public override IResponse Init(JSONObject json)
        {
            base.Init(json);
            // A missing rc becomes -1, so the change counts as failed.
            json.GetField(ref _rc, "rc", s => _rc = -1);
            json.GetField(ref _avatarId, TYPE_KEY_UID, s => _avatarId = null);
            InProgress = false;
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new ProfileChangeAvatar();
        }

        public override void Perfom()
        {
            ProfilePopup popup = SimpleSingleton<PopupController>.Instance.Get<ProfilePopup>();
            if (popup != null && popup.AvatarsMenu != null)
            {
                if (_rc == 0)
                {
                    popup.AvatarsMenu.OnAvatarChanged();
                }
                // Called whatever the rc, so the menu's pending request ends even when the change
                // failed.
                popup.AvatarsMenu.FinishRequest();
            }
            else if (_rc == 0 && !string.IsNullOrEmpty(_avatarId))
            {
                // Skipped when the reply carries no avatar id, so the user state keeps its old
                // avatar.
                SimpleSingleton<GlobalManager>.Instance.GetRequest<UserState>().UpdateProfileAvatar(_avatarId);
            }

            // Sent on success in both branches, including the popup path, where this method did
            // not write the user state itself.
            if (_rc == 0)
            {
                UserState userState = SimpleSingleton<GlobalManager>.Instance.GetRequest<UserState>();
                EventsManager.Notify(EventTypes.UserstateUpdated, new CustomObject(userState), this);
            }
        }
    }
}
