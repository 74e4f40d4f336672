/*
 * Handles the server's reply to securing an account with an email. Init reads the result code and
 * takes the email from the "signature" field. Perfom reports the code to the email registration
 * popup and writes the email into the stored user state.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Popups;
using Assets.Scripts.Popups.SecuredAccount;
using Assets.Scripts.Serialization;

namespace Assets.Scripts.Game.Data
{
	public class MakeAccountSecuredResponse : BaseResponse
	{
		private int _rc;
		private string _email;
		public MakeAccountSecuredResponse()
		{
		}

		public override IResponse Init(JSONObject json)
		{
			json.GetField(ref this._rc, "rc", delegate(string s) { this._rc = 0; });
			json.GetField(ref this._type, TYPE_KEY_TYPE, delegate(string s) { this._type = null; });
			// The email is carried in the "signature" field. When that field is missing, the email
			// falls back to an empty string, not null.
			json.GetField(ref this._email, "signature", delegate(string s) { this._email = string.Empty; });

			return this;
		}

		public override IResponse CreateInstance()
		{
			return new MakeAccountSecuredResponse();
		}

		public override void Perfom()
		{
			var regUserByEmailPopup = SimpleSingleton<PopupController>.Instance.Get<RegisterUserByEmailPopup>();
			regUserByEmailPopup.OnResult(_rc);

			var userState = SimpleSingleton<GlobalManager>.Instance.GetRequest<UserState>();
			// This runs whatever the result code is, so a failed reply can still overwrite the
			// stored email.
			userState.Email = this._email;
		}
	}
}
