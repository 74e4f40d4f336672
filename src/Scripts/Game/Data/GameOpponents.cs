/*
 * Parses a players list into a single name and index; Perfom does nothing, so the values stay
 * inside this object.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
	public class GameOpponents : BaseResponse
	{
		private string _playerName;
		private int _index;
		private string _idString;

		public GameOpponents()
		{
		}

		public override IResponse Init(JSONObject json)
		{
			JSONObject jsonArr = json[TYPE_KEY_PLAYERS];

			for (var i = 0; i < jsonArr.Count; i++)
			{
				// Each pass overwrites the same two fields, so after the loop they hold the last
				// player's values.
				jsonArr[i].GetField(ref _index, TYPE_KEY_INDEX, s => _index = 0);
				jsonArr[i].GetField(ref _playerName, TYPE_KEY_NAME, s => _playerName = null);
			}

			json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);
			
			return this;
		}

		public override IResponse CreateInstance()
		{
			return new GameOpponents();
		}

		public override void Perfom()
		{
		}
	}
}
