/*
 * Holds a user's name, uid and message type, filled from a server JSON object by Init. Perfom does
 * nothing, so the object only carries data. Name can only be set through Init, while Uid can also
 * be set directly.
 */
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data.Lobby
{
	public class UserInfo : BaseResponse
	{
		private string _name;
		private string _uid;

		public UserInfo()
		{
		}

		public string Name
		{
			get
			{
				return this._name;
			}
		}

		public string Uid
		{
			get
			{
				return this._uid;
			}
			set
			{
				this._uid = value;
			}
		}

		/// <summary>
		/// Each field that is missing from the JSON is reset to null, so a reused instance keeps no
		/// value from an earlier parse.
		/// </summary>
		public override IResponse Init(JSONObject json)
		{
			json.GetField(ref this._name, TYPE_KEY_NAME, delegate(string s)
			{
				this._name = null;
			});
			json.GetField(ref this._uid, "uid", delegate(string s)
			{
				this._uid = null;
			});
			json.GetField(ref this._type, TYPE_KEY_TYPE, delegate(string s)
			{
				this._type = null;
			});
			return this;
		}

		public override IResponse CreateInstance()
		{
			return new UserInfo();
		}

		public override void Perfom()
		{
		}
	}
}
