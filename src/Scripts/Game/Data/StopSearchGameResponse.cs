/*
 * Handles the answer to cancelling matchmaking. Init reads a result code, and Perfom, only on code
 * 0, clears the searching status both in the main menu and in the RaidManager.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Raid;

// ReSharper disable once CheckNamespace
// ReSharper restore CheckNamespace

namespace Assets.Scripts.Game.Data
{
	public class StopSearchGameResponse : BaseResponse
	{
		private int _rc;

		public StopSearchGameResponse(int rc)
		{
			_rc = rc;
		}

		public StopSearchGameResponse() {}

		public override IResponse Init(JSONObject json)
		{
			// A missing rc counts as 0, so an absent code is handled like success.
			json.GetField(ref _rc, "rc", s =>
			{
				_rc = 0;
			});
			json.GetField(ref _type, TYPE_KEY_TYPE, s =>
			{
				_type = null;
			});

			return this;
		}

		public override IResponse CreateInstance()
		{
			return new StopSearchGameResponse();
		}

		public override void Perfom()
		{
			// Any non-zero code leaves the searching state untouched.
			if (_rc != 0)
				return;

			// return to the not searching state.
			MainMenuManager.Instance.SetLookingForGameStatus(false, true, false);
			SimpleSingleton<RaidManager>.Instance.LookingForGameInProgress = false;
		}
	}
}
