/*
 * Handles the reply to a room authorization request. Init reads the result code, mode, signature,
 * first-login flag and collection id. Perfom first reports the outcome to ConnectionsCache. On
 * code 0 it starts the game with those values; on any other code it closes the connection and
 * returns to the mode selection scene.
 */
using Assets.Scripts.ClientServerInteraction;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.Scenes;
using Assets.Scripts.Game.Data.Lobby;

namespace Assets.Scripts.Game.Data
{
	public class RoomAuthorization : BaseResponse
	{
		public override Interfaces.IResponse Init(JSONObject json)
		{
			json.GetField(ref this._collectionId, BaseResponse.TYPE_KEY_COLLECTION_ID, delegate(string s)
			{
				this._collectionId = null;
			});
			// A missing "rc" becomes 0 and is treated as success.
			json.GetField(ref this._rc, "rc", delegate(string s)
			{
				this._rc = 0;
			});
			json.GetField(ref this._type, BaseResponse.TYPE_KEY_TYPE, delegate(string s)
			{
				this._type = null;
			});
			json.GetField(ref this._mode, BaseResponse.TYPE_KEY_MODE, delegate(string s)
			{
				this._mode = null;
			});
			json.GetField(ref this._signature, "signature", delegate(string s)
			{
				this._signature = null;
			});
			json.GetField(ref this._isFirstLogin, "first_login", delegate(string s)
			{
				this._isFirstLogin = false;
			});
			return this;
		}

		public int Rc
		{
			get
			{
				return this._rc;
			}
		}

		public string Mode
		{
			get
			{
				return this._mode;
			}
		}

		public override Interfaces.IResponse CreateInstance()
		{
			return new RoomAuthorization();
		}

		public override void Perfom()
		{
			// The cache is notified before branching, so it sees failed attempts too.
			SimpleSingleton<ConnectionsCache>.Instance.OnConnect(false, this._signature, this._rc);
			if (this.Rc == 0)
			{
				NoSingleton<GameManager>.Instance.StartGame(this._signature, this._mode, this._isFirstLogin, this._collectionId);
			}
			else
			{
				NoSingleton<GameManager>.Instance.CloseConnection();
				UnitySingleton<SceneLoader>.Instance.GoToNextScene("ModeSelectionScene");
			}
		}

		private int _rc;

		private string _mode;

		private string _signature;

		private bool _isFirstLogin;

		private string _collectionId;
	}
}
