/*
 * Parses the avatar list and the current avatar id from the server, and passes them to the avatars
 * menu of the profile popup when one is open. Each list entry becomes an AvatarInfo that reads its
 * own id and unlocked flag. With a non-zero rc, or with no popup or menu, nothing else is
 * notified. The parsed data then stays only in this object, readable through CurrentAvatarId and
 * Avatars.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Popups;
using Assets.Scripts.Popups.PlayerProfile.Common;

namespace Assets.Scripts.Game.Data
{
    /// <summary>
    /// The player's avatars, each with whether it is unlocked, and the avatar in use. An open
    /// profile popup is filled with them.
    /// </summary>
    public class ProfileAvatarsInfo : BaseResponse
    {
        private const string AVATARS_KEY = "avatars";
        private const string CURRENT_AVATAR_KEY = "avatar";

        private int _rc;
        private string _currentAvatarId;
        private readonly List<AvatarInfo> _avatars = new List<AvatarInfo>();

        public ProfileAvatarsInfo()
        {
        }

        public string CurrentAvatarId
        {
            get { return _currentAvatarId; }
        }

        public List<AvatarInfo> Avatars
        {
            get { return _avatars; }
        }

        public override IResponse Init(JSONObject json)
        {
            base.Init(json);
            // A missing rc falls back to 0, which Perfom treats as success.
            json.GetField(ref _rc, "rc", s => _rc = 0);
            json.GetField(ref _currentAvatarId, CURRENT_AVATAR_KEY, s => _currentAvatarId = null);

            // Cleared before parsing, so a second Init does not append to the old entries.
            _avatars.Clear();
            JSONObject avatars = json[AVATARS_KEY];
            if (avatars != null)
            {
                for (int i = 0; i < avatars.Count; i++)
                {
                    _avatars.Add(new AvatarInfo(avatars[i]));
                }
            }
            InProgress = false;
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new ProfileAvatarsInfo();
        }

        public override void Perfom()
        {
            if (_rc != 0)
            {
                return;
            }

            ProfilePopup popup = SimpleSingleton<PopupController>.Instance.Get<ProfilePopup>();
            if (popup != null && popup.AvatarsMenu != null)
            {
                // The menu receives this object's own list rather than a copy.
                popup.AvatarsMenu.OnAvatarsInfoLoaded(_currentAvatarId, _avatars);
            }
        }

        /// <summary>
        /// One avatar: its id (also the key of its description string) and whether it is unlocked.
        /// </summary>
        public class AvatarInfo
        {
            private readonly string _uid;
            private readonly bool _isActive;

            public AvatarInfo(JSONObject json)
            {
                // The empty fallbacks leave the fields at their defaults, null and false, when a
                // key is missing.
                json.GetField(ref _uid, TYPE_KEY_UID, s => { });
                json.GetField(ref _isActive, TYPE_KEY_IS_ACTIVE, s => { });
            }

            public string UId
            {
                get { return _uid; }
            }

            public bool IsActive
            {
                get { return _isActive; }
            }
        }
    }
}
