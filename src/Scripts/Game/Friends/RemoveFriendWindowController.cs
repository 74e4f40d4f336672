/*
 * Confirmation popup for removing a friend. Init must run first to store the friend and show the
 * name, because AcceptClick uses that friend's Uid to send the removal, close the chat if it is
 * with them and notify the notification center before closing.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Localization;
using Assets.Scripts.UI.SceneContollers.Popups;
using UnityEngine.UI;

namespace Assets.Scripts.Game.Friends
{
	public class RemoveFriendWindowController : PopupSceneRoot
	{
		public Text RemoveFriendText;

		public Text NameText;

		private UserState _friend;

		public void CancelClick()
		{
			ClosePopup();
		}

		public void AcceptClick()
		{
			UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.RemoveFriend(_friend.Uid);
			if (UnitySingleton<MainMenuManager>.Instance.CurrentChatUser != null && UnitySingleton<MainMenuManager>.Instance.CurrentChatUser.Uid == _friend.Uid)
			{
				UnitySingleton<ChatController>.Instance.CloseChatPopup();
			}
			SimpleSingleton<NotificationCenterManager>.Instance.FriendRemoved(_friend);
			CancelClick();
		}

		public void Init(UserState friend)
		{
			_friend = friend;
			NameText.text = friend.Name;
		}
	}
}
