/*
 * Parses a room start message, reading only its type field; Perfom does nothing with it.
 */
namespace Assets.Scripts.Game.Data
{
	public class RoomStart : BaseResponse
	{
		public override Interfaces.IResponse Init(JSONObject json)
		{
			json.GetField(ref this._type, BaseResponse.TYPE_KEY_TYPE, delegate(string s)
			{
				this._type = null;
			});
			return this;
		}

		public override Interfaces.IResponse CreateInstance()
		{
			return new RoomStart();
		}

		public override void Perfom()
		{
		}

		private int _rc;
	}
}
