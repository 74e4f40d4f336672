/*
 * Server message about a blocked user. Init builds a UserState from the user field through the
 * registered "userstate" prototype and reads the message type. Perfom then passes that user to the
 * ban list's UpdateFriend.
 */
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Data.BlackList;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Engine;

namespace Assets.Scripts.Game.Friends
{
	public class AbuserUpdate : BaseResponse
	{
		private UserState _userState;

		public AbuserUpdate(): base()
		{

		}

		public override IResponse Init(JSONObject json)
		{
			_userState = (UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"].Create(json[TYPE_KEY_USER], false);
			// If the type field is missing, the callback sets _type to null.
			json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);
			return this;
		}

		public override IResponse CreateInstance()
		{
			return new AbuserUpdate();
		}

		public override void Perfom()
		{
			GetBanUsers.Instance.UpdateFriend(_userState);
		}
	}
}
