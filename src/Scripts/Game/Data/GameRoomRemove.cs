/*
 * Removes rooms from the lobby list: each entry of the rooms array is built through the
 * "lobbyroom" factory, and Perfom passes them to the room list registered as "out.getrooms" for
 * removal.
 */
using System.Collections.Generic;

using Assets.Scripts.Game.Data.Lobby;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Engine;

namespace Assets.Scripts.Game.Data
{
	public class GameRoomRemove : BaseResponse
	{
		private List<LobbyRoom> _rooms = new List<LobbyRoom>();

		public GameRoomRemove()
		{
		}
		
		public List<LobbyRoom> Rooms
		{
			get { return _rooms; }
		}

		public override IResponse Init( JSONObject json )
		{
			// Clearing first keeps a reused instance from also removing the rooms of an earlier
			// message.
			_rooms.Clear();
			for( int i = 0; i < json[TYPE_KEY_ROOMS].Count; i++ )
			{
                Rooms.Add((LobbyRoom)(GlobalManager.Instance.Requests["lobbyroom"].Create(json[TYPE_KEY_ROOMS][i])));
			}

			json.GetField( ref _type, TYPE_KEY_TYPE, s => _type = null );

			return this;
		}

		public override IResponse CreateInstance()
		{
			return new GameRoomRemove();
		}

		public override void Perfom()
		{
            var s = (RoomList)GlobalManager.Instance.Requests["out.getrooms"];
			s.RemoveRooms( _rooms );
		}
	}
}
