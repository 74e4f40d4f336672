/*
 * Reads only the "rc" result code, using -1 when it is missing, and does nothing when performed.
 */
using Assets.Scripts.Game.Interfaces;
namespace Assets.Scripts.Game.Data.DailyQuests
{
	public class SeenQuestsResponse : BaseResponse
	{
		private int _rc;

		public SeenQuestsResponse()
		{}

		public override IResponse Init(JSONObject json)
		{
			json.GetField(ref _rc, "rc", s => _rc = -1);

			return this;
		}

		public override IResponse CreateInstance()
		{
			return new SeenQuestsResponse();
		}

		public override void Perfom()
		{ }
	}
}
