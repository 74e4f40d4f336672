/*
 * Holds the server's answer to a crash report, with its code and signature. It can be built from
 * JSON through Init or directly with a code. Perfom passes it to ClientServerAnalytics.CrashSent.
 */
using Assets.Scripts.Engine;

namespace Assets.Scripts.Game.Data
{
	public class SendCrashResponse : BaseResponse
	{
		/// <summary>
		/// Builds a response without JSON, for example to report a local code; the signature stays
		/// null.
		/// </summary>
		public SendCrashResponse(int rc)
		{
			this.Rc = rc;
		}

		public SendCrashResponse()
		{
		}

		public int Rc
		{
			get
			{
				return this._rc;
			}
			set
			{
				this._rc = value;
			}
		}

		public override Interfaces.IResponse Init(JSONObject json)
		{
			// A missing "rc" or "signature" resets Rc to 0 or Signature to null.
			json.GetField(ref this._rc, "rc", delegate(string s)
			{
				this.Rc = 0;
			});
			json.GetField(ref this._type, BaseResponse.TYPE_KEY_TYPE, delegate(string s)
			{
				this._type = null;
			});
			json.GetField(ref this._signature, "signature", delegate(string s)
			{
				this.Signature = null;
			});
			return this;
		}

		public string Signature
		{
			get
			{
				return this._signature;
			}
			set
			{
				this._signature = value;
			}
		}

		public override Interfaces.IResponse CreateInstance()
		{
			return new SendCrashResponse();
		}

		public override void Perfom()
		{
			UnitySingleton<ClientServerAnalytics>.Instance.CrashSent(this);
		}

		private int _rc;

		private string _signature;
	}
}
