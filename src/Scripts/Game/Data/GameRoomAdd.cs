/*
 * Adds rooms to the lobby list: Init builds each entry of the rooms array through the "lobbyroom"
 * factory, and Perfom passes the list to the room list registered as "out.getrooms".
 */
using System.Collections.Generic;

using Assets.Scripts.Game.Data.Lobby;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Engine;

namespace Assets.Scripts.Game.Data
{
	public class GameRoomAdd : BaseResponse
	{
		private List<LobbyRoom> _rooms = new List<LobbyRoom>();

		public GameRoomAdd()
		{
		}
		
		public List<LobbyRoom> Rooms
		{
			get { return _rooms; }
		}

		public override IResponse Init( JSONObject json )
		{
			// Clearing first means a reused instance holds only this message's rooms and none from
			// earlier ones.
			_rooms.Clear();
			for( int i = 0; i < json[TYPE_KEY_ROOMS].Count; i++ )
			{
                Rooms.Add((LobbyRoom)GlobalManager.Instance.Requests["lobbyroom"].Create(json[TYPE_KEY_ROOMS][i]));
			}

			json.GetField( ref _type, TYPE_KEY_TYPE, s => _type = null );

			return this;
		}

		public override IResponse CreateInstance()
		{
			return new GameRoomAdd();
		}

		public override void Perfom()
		{
            var s = (RoomList)GlobalManager.Instance.Requests["out.getrooms"];
			s.AddRooms( _rooms );
		}
	}
}
