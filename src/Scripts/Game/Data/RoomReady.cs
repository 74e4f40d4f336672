/*
 * Handles the notice that a room is ready. Init reads the player index and planet name. Perfom
 * acts only when a GameManager exists: it sets the next planet, stops the search timer, then
 * reports the found opponent with the index.
 */
using Assets.Scripts.Analytics;
using Assets.Scripts.Engine;

namespace Assets.Scripts.Game.Data
{
	public class RoomReady : BaseResponse
	{
		public override Interfaces.IResponse Init(JSONObject json)
		{
			// A missing index defaults to 0.
			json.GetField(ref this._playerIndex, BaseResponse.TYPE_KEY_INDEX, delegate(string s)
			{
				this._playerIndex = 0;
			});
			json.GetField(ref this._type, BaseResponse.TYPE_KEY_TYPE, delegate(string s)
			{
				this._type = null;
			});
			json.GetField(ref this._planetName, BaseResponse.TYPE_KEY_PLANET, delegate(string s)
			{
				this._planetName = null;
			});
			return this;
		}

		public override Interfaces.IResponse CreateInstance()
		{
			return new RoomReady();
		}

		public override void Perfom()
		{
			if (NoSingleton<GameManager>.HasInstance())
			{
				UnitySingleton<PlanetObject>.Instance.SetNextPlanetId(this._planetName, false);
				SimpleSingleton<SearchGameTime>.Instance.Stop();
				NoSingleton<GameManager>.Instance.FoundOpponent(this._playerIndex);
			}
		}

		private int _playerIndex;

		private string _planetName;
	}
}
