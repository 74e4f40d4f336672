/*
 * Handles the reply to a sent chat message: Init reads the signature and result code, and Perfom
 * acts only on code 13; any other code does nothing.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Localization;
namespace Assets.Scripts.Game.Friends
{
	public class SendMessage : BaseResponse
	{
		private int _rc;

		private string _signature = string.Empty;

		public SendMessage()
		{
		}

		public override IResponse Init(JSONObject json)
		{
			json.GetField(ref _signature, "signature", delegate
			{
				_signature = null;
			});
			json.GetField(ref _rc, "rc", delegate
			{
				_rc = 0;
			});
			json.GetField(ref _type, TYPE_KEY_TYPE, delegate
			{
				_type = null;
			});
			return this;
		}

		public override IResponse CreateInstance()
		{
			return new SendMessage();
		}

		public override void Perfom()
		{
			if (_rc == 13)
			{
				string systemMessage = SimpleSingleton<Strings>.Instance.GetString("sys_message");
				string description = SimpleSingleton<Strings>.Instance.GetString("blocked_message");
				// Posts a localized blocked-message notice into the chat keyed by the signature,
				// with the localized system name as sender.
				UnitySingleton<MainMenuManager>.Instance.PostChatMessage(_signature, description, systemMessage);
			}
		}
	}
}
