/*
 * Popup for an incoming friend request, read from the stored "newfriendrequest" response in Start
 * and passed to Init. Accept tells the server, adds the user to the cached friends list and
 * removes the matching notification. Decline tells the server and removes the notification. Block
 * asks for confirmation, then declines and bans the user. SendNotification turns the request into
 * a notification center entry instead of answering it. Each of these closes the popup with
 * DestroyImmediate, though Block does so only on confirmation.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Friends;
using Assets.Scripts.Localization;
using Assets.Scripts.Popups;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game
{
	public class FriendInvitePopupController : MonoBehaviour {

		public Text Message;

		private UserState _friendUserState;

		public void Start() {
			
			var request = (FriendsRequestRecieved)SimpleSingleton<GlobalManager>.Instance.Requests["newfriendrequest"];
			
			Init(request.FriendUserState);
		}

		public void Accept () 
		{
			UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.AcceptFriend (_friendUserState.Uid);

			// The cached getfriends response is updated locally so that the stored list includes
			// the new friend.
			GetFriends getFriends = (GetFriends)SimpleSingleton<GlobalManager>.Instance.Requests["out.getfriends"];
			getFriends.AddFriend(_friendUserState);

			SimpleSingleton<NotificationCenterManager>.Instance.RemoveFriendNotification(_friendUserState.Uid);
			
			Close ();
		}

		public void Decline () 
		{
			UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.DeclineFriend(_friendUserState.Uid);

			SimpleSingleton<NotificationCenterManager>.Instance.RemoveFriendNotification(_friendUserState.Uid);

			Close();
		}

		public void Block () 
		{
			var areUSureGo = SimpleSingleton<PopupController>.Instance.ShowAreYouSurePopup ();
			var areUSurePopup = areUSureGo.GetComponent<AreYouSurePopup> ();

			areUSurePopup.CaptionString = LocalizationHelper.GetString("warning", Engine.CaseTranslator.Case.MakeFirstLetterUpper);
			areUSurePopup.ContentString = LocalizationHelper.GetString("are_you_sure_block");
			areUSurePopup.YesClick = (thisPopup) => 
			{
				// Decline already removes the notification and closes the popup before the ban is
				// sent.
				Decline ();

				UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.AddToBanList (_friendUserState.Uid);
			};
		}

		public void SendNotification()
		{
			SimpleSingleton<NotificationCenterManager>.Instance.FriendInviteNotification(_friendUserState);
			Close();
		}
		
		public void Init (UserState friend)
		{
			_friendUserState = friend;

			Message.text = "<b>" + _friendUserState.Name + "</b> " + LocalizationHelper.GetString("friend_request_text");
		}

		private void Close () 
		{
			DestroyImmediate (gameObject);
		}
	}
}
