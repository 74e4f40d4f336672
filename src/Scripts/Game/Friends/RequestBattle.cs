/*
 * Handles the answer to a duel request. Init reads the result code, room id, user id and
 * signature, with fallback delegates for absent fields. Perfom uses them either to report failure
 * or to start the duel through MainMenuManager and record the room in FriendRoomCache.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Data.Lobby;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Localization;
using Assets.Scripts.Popups;

namespace Assets.Scripts.Game.Friends
{
	public class RequestBattle : BaseResponse
	{
		private int _rc;

		private string _roomId;

		private string _userId;

		private string _signature;

		public string RoomId => _roomId;

		public RequestBattle()
		{
		}

		public override IResponse Init(JSONObject json)
		{
			json.GetField(ref _rc, "rc", delegate
			{
				_rc = 0;
			});
			json.GetField(ref _roomId, TYPE_KEY_ROOMID, delegate
			{
				_roomId = null;
			});
			json.GetField(ref _userId, TYPE_KEY_USERID, delegate
			{
				_userId = null;
			});
			json.GetField(ref _signature, "signature", delegate
			{
				_signature = null;
			});
			json.GetField(ref _type, TYPE_KEY_TYPE, delegate
			{
				_type = null;
			});
			return this;
		}

		public override IResponse CreateInstance()
		{
			return new RequestBattle();
		}

		public override void Perfom()
		{
			// The chat buttons are re-enabled whatever the result code.
			UnitySingleton<ChatController>.Instance.ShowButtons = true;
			if (_rc == 13)
			{
				SimpleSingleton<PopupController>.Instance.ShowInformationPopup(SimpleSingleton<Strings>.Instance.GetString("blocked_inforamtion"));
			}
			// Code 13 gets the blocked popup above, and every nonzero code, including 13, stops
			// here. A missing rc is reset to 0 and proceeds.
			if (_rc != 0)
			{
				return;
			}
			// The shared prepare-room request is set to join as a player, not a spectator, before
			// StartGame runs.
			PrepareRoom prepareRoom = (PrepareRoom)SimpleSingleton<GlobalManager>.Instance.Requests["out.preparelobbyroom"];
			prepareRoom.IsSpectator = false;
			UnitySingleton<MainMenuManager>.Instance.IsWaitingForDuel = true;
			UnitySingleton<MainMenuManager>.Instance.IsDuelMatch = true;
			UnitySingleton<MainMenuManager>.Instance.LastUserId = _userId;
			UnitySingleton<MainMenuManager>.Instance.LastRoomId = RoomId;
			UnitySingleton<MainMenuManager>.Instance.StartGame(true);
			SimpleSingleton<FriendRoomCache>.Instance.SetFriendsRoom(_signature, _roomId);
		}
	}
}
