/*
 * Updates one friend: Init fills a user state from the user field, and Perfom passes it to the
 * friends request registered as "out.getfriends".
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
	public class FriendUpdateEvent : BaseResponse
	{
		/// <summary>
		/// Created along with the event so that Init can fill it in place.
		/// </summary>
		private UserState _friend = new UserState();
	
		public FriendUpdateEvent()
		{
		}
		
		public override IResponse Init(JSONObject json)
		{
			json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);
			
			var jsonArr = json[TYPE_KEY_USER];
			
			_friend.Init(jsonArr);
			
			return this;
		}
		
		public override IResponse CreateInstance()
		{
			return new FriendUpdateEvent();
		}
		
		public override void Perfom()
		{
            var s = (Friends.GetFriends)GlobalManager.Instance.Requests["out.getfriends"];
            s.UpdateFriend(_friend);
		}
	}
}
