/*
 * Handles an incoming chat message from a friend. Init turns the sender JSON into a UserState
 * through the shared "userstate" factory and reads the text and type. Perfom relies on those
 * fields: it posts the text into the chat and raises notifications when that conversation is not
 * on screen.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Localization;
namespace Assets.Scripts.Game.Friends
{
	public class MessageRecieved : BaseResponse
	{
		private string _message;

		private UserState _friend;

		public string Message => _message;

		public UserState Friend => _friend;

		public MessageRecieved()
		{
		}

		public override IResponse Init(JSONObject json)
		{
			_friend = (UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"].Create(json[TYPE_KEY_SENDER]);
			json.GetField(ref _message, TYPE_KEY_TEXT, delegate
			{
				_message = null;
			});
			json.GetField(ref _type, TYPE_KEY_TYPE, delegate
			{
				_type = null;
			});
			return this;
		}

		public override IResponse CreateInstance()
		{
			return new MessageRecieved();
		}

		public override void Perfom()
		{
			// PostChatMessage returns the string that the instant notification shows after the
			// localized "From" prefix.
			string text = UnitySingleton<MainMenuManager>.Instance.PostChatMessage(_friend.Uid, _message, _friend.Name);
			// A notification is raised when the chat is hidden or is open with someone else; the
			// match is by Name, not Uid.
			if (!UnitySingleton<MainMenuManager>.Instance.ShowChat || UnitySingleton<MainMenuManager>.Instance.CurrentChatUser.Name != _friend.Name)
			{
				SimpleSingleton<NotificationCenterManager>.Instance.ChatMessageNotification(_friend);
				SimpleSingleton<InstantNotificationMessageCenter>.Instance.AddNotification(LocalizationHelper.GetString("from", CaseTranslator.Case.MakeFirstLetterUpper) + " " + text, InstantNotificationMessageCenter.InstantNotificationType.Default);
			}
		}
	}
}
