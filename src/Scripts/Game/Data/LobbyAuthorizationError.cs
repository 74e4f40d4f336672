/*
 * Handles a lobby authorization error message. When the parsed result code is nonzero, Perfom
 * forces the main menu connection to disconnect. A zero code, which is also the default when the
 * field is missing, does nothing.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
	public class LobbyAuthorizationError : BaseResponse
	{
		private int _rc;

		public LobbyAuthorizationError()
		{
		}

		public int Rc
		{
			get
			{
				return this._rc;
			}
		}

		public override IResponse Init(JSONObject json)
		{
			json.GetField(ref this._rc, "rc", delegate
			{
				this._rc = 0;
			});
			json.GetField(ref this._type, TYPE_KEY_TYPE, delegate
			{
				this._type = null;
			});
			return this;
		}

		public override IResponse CreateInstance()
		{
			return new LobbyAuthorizationError();
		}

		public override void Perfom()
		{
			if (this.Rc == 0)
			{
				return;
			}
			UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.ForceDisconnect();
		}
	}
}
