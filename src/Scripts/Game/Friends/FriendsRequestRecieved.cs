/*
 * Handles an incoming friend invite whose state is parsed from the friend field, not the user
 * field. Perfom drops the message when a notification for that uid already exists. Otherwise it
 * refreshes the friends list, then either queues an invite notification while GameScene or
 * SplashScene is loaded, or shows the invite popup at once in any other scene.
 */
using Assets.Scripts.AssetManagement;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Popups;
using Assets.Scripts.Utils;

namespace Assets.Scripts.Game.Friends
{
    public class FriendsRequestRecieved : BaseResponse
    {
        private UserState _friendUserState;

        public UserState FriendUserState
        {
            get { return _friendUserState; }
        }

        public override IResponse Init(JSONObject json)
        {
            _friendUserState =
                (UserState)
                    SimpleSingleton<GlobalManager>.Instance.Requests["userstate"].Create(json[TYPE_KEY_FRIEND], false);
            json.GetField(ref _type, TYPE_KEY_TYPE, s => { _type = null; });
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new FriendsRequestRecieved();
        }

        public override void Perfom()
        {
            // A repeat invite from the same uid returns before the friends refresh too, so nothing
            // at all happens for it.
            var index =
                SimpleSingleton<NotificationCenterManager>.Instance.NotificationList.Find(
                    f => f.Friend != null && f.Friend.Uid == _friendUserState.Uid);
            if (index != null) return;

            UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.RequestFriends();

            // In these two scenes the invite is stored as a notification instead of being shown as
            // a popup. The background notification helper is told only when the popup path runs.
            if (SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() == "GameScene"
                || SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() == "SplashScene"
                )
                SimpleSingleton<NotificationCenterManager>.Instance.FriendInviteNotification(_friendUserState);
            else
            {
                SimpleSingleton<PopupController>.Instance.ShowFriendInvitePopup();
                SimpleSingleton<BackgroundNotificationHelper>.Instance.OnBackgroundNotificationReceived();
            }
        }
    }
}
