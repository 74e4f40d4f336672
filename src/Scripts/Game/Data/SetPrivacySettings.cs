/*
 * Handles the server reply to a privacy settings change: Init reads the "rc" code, and Perfom
 * reloads the PrivacySettings singleton when that code is nonzero.
 */
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Engine;

namespace Assets.Scripts.Game.Data
{
	public class SetPrivacySettings : BaseResponse
	{
		int _rc;

		public SetPrivacySettings()
		{
		}

		public override IResponse Init(JSONObject json)
		{
			json.GetField(ref _rc, "rc", s => { });
			return this;
		}

		public override IResponse CreateInstance()
		{
			return new SetPrivacySettings();
		}

		public override void Perfom()
		{
			if(_rc != 0)
				SimpleSingleton<PrivacySettings>.Instance.Reload();
		}
	}
}
