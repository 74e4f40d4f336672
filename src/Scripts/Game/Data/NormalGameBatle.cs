/*
 * Starts a normal match when the server announces one. Init reads the game's user and room ids and
 * sets InProgress to false. Perfom records the game id in analytics, marks the prepared room as
 * played rather than spectated, stores the ids on the main menu, clears the looking-for-game
 * status and starts the game.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data.Lobby;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
	public class NormalGameBatle : BaseResponse
	{
		private string _userId;

		private string _roomId;

		public NormalGameBatle()
		{
		}

		public string UserId
		{
			get
			{
				return this._userId;
			}
			set
			{
				this._userId = value;
			}
		}

		public string RoomId
		{
			get
			{
				return this._roomId;
			}
			set
			{
				this._roomId = value;
			}
		}

		public override IResponse Init(JSONObject json)
		{
			json.GetField(ref this._type, TYPE_KEY_TYPE, delegate
			{
				this._type = null;
			});
			json.GetField(ref this._userId, TYPE_KEY_USERID, delegate
			{
				// Missing ids are reset to null through the properties, so reused instances keep
				// no earlier values.
				this.UserId = null;
			});
			json.GetField(ref this._roomId, TYPE_KEY_ROOMID, delegate
			{
				this.RoomId = null;
			});

			InProgress = false;

			return this;
		}

		public override IResponse CreateInstance()
		{
			return new NormalGameBatle();
		}

		public override void Perfom()
		{
			// The user id is the value recorded as the analytics game id, and the pack is saved at
			// once.
			ClientServerAnalytics.Instance.CurrentPack.AddGameId(this._userId);
			ClientServerAnalytics.Instance.SaveOnePack(ClientServerAnalytics.Instance.CurrentPack.Path);

			PrepareRoom prepareRoom = (PrepareRoom)SimpleSingleton<GlobalManager>.Instance.Requests["out.preparelobbyroom"];
			// The prepared room entry is shared through the request registry. It is set to
			// non-spectator before the game starts.
			prepareRoom.IsSpectator = false;
			UnitySingleton<MainMenuManager>.Instance.LastUserId = this.UserId;
			UnitySingleton<MainMenuManager>.Instance.LastRoomId = this.RoomId;

			// The search status is cleared before StartGame is called.
			UnitySingleton<MainMenuManager>.Instance.SetLookingForGameStatus(false, false, false);
			UnitySingleton<MainMenuManager>.Instance.StartGame(false, false);
		}
	}
}
