/*
 * Handles the server's reply to a lobby login. Init reads the reply and, when the server version
 * is missing or differs from the one saved on the last successful login, empties the locally
 * cached skills, heroes, cards, collections, objects and translations. Perfom then reports the
 * connection to the connection cache and to analytics. On success (rc 0) it registers a fresh
 * LobbyAuthorizationError handler and saves the version. On failure it shows a loading popup. The
 * saved version and the Version property use the same prefixed form, so the comparison in Init
 * matches like with like.
 */
using System.Text;
using System.Text.RegularExpressions;
using Assets.Scripts.Analytics;
using Assets.Scripts.ClientServerInteraction;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.FileManager;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Popups;
using Assets.Scripts.Serialization;
using UnityEngine;

namespace Assets.Scripts.Game.Data
{
	public class LobbyAuthorization : BaseResponse
	{
		/// <summary>
		/// Prefix that Version adds to the raw version string. Stored preferences therefore hold
		/// the prefixed form.
		/// </summary>
		private const string SERVER_VERSION = "Server Version code: ";

		/// <summary>
		/// Result code from the login reply. Zero means success, and it also defaults to zero when
		/// the field is missing.
		/// </summary>
		private int _rc;

		private string _version;

		private string _connectionId;

		private bool _isFirstLogin;

		private int _currentSeason;

		public LobbyAuthorization()
		{
		}

		public string Version
		{
			get
			{
				// When _version is null, this returns the bare prefix, because concatenating with
				// null adds nothing.
				return SERVER_VERSION + this._version;
			}
		}

		public int CurrentSeason
		{
			get
			{
				return this._currentSeason;
			}
		}

		// '.S1234'
		public string ServerVersion
		{
			get
			{
				if (this._version == null)
				{
					return string.Empty;
				}
				var serverVersion = new StringBuilder();
				var pattern = @"(\d+)";
				var m = Regex.Match(this._version, pattern);
				var i = 0;
				while (m.Success)
				{
					i++;
					if (i >= 3 && i <= 4)
					{
						serverVersion.Append(m.Value);
					}
					m = m.NextMatch();
				}
				return i >= 4 ? ".S" + serverVersion : string.Empty;
			}
		}

		public string ConnectionId
		{
			get
			{
				return this._connectionId;
			}
			set
			{
				this._connectionId = value;
			}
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
			// Read before parsing so the last saved version can be compared with the new one.
			var oldVersion = CustomPlayerPrefs.GetString("version");
			json.GetField(ref this._version, "version", delegate
			{
				this._version = null;
			});
			// Compares against Version, not _version, because Perfom saves the prefixed form. A
			// missing version also clears the caches, since that version can never match.
			if (string.IsNullOrEmpty(this._version) || oldVersion != Version)
			{
				CustomPlayerPrefs.SetString("out.availableskills", string.Empty);
				CustomPlayerPrefs.SetString("out.availableheroes", string.Empty);
				CustomPlayerPrefs.SetString("out.availablecards", string.Empty);
				CustomPlayerPrefs.SetString("out.defaultcollections", string.Empty);
				FileManager.WriteAllText(Application.persistentDataPath + "/out.availableobjects", string.Empty);
				FileManager.WriteAllText(Application.persistentDataPath + "/out.i18n.translations.full", string.Empty);
				CustomPlayerPrefs.SetString("out.localization_texts", string.Empty);
				CustomPlayerPrefs.Save();
			}

			json.GetField(ref this._rc, "rc", delegate
			{
				this._rc = 0;
			});
			json.GetField(ref this._type, TYPE_KEY_TYPE, delegate
			{
				this._type = null;
			});
			json.GetField(ref this._isFirstLogin, "first_login", delegate
			{
				this._isFirstLogin = false;
			});
			json.GetField(ref this._connectionId, "connection_id", delegate
			{
				this._connectionId = null;
			});

			json.GetField(ref this._currentSeason, "current_season", delegate
			{
				this._currentSeason = 0;
			});

			return this;
		}

		public override IResponse CreateInstance()
		{
			return new LobbyAuthorization();
		}

		public override void Perfom()
		{
			SimpleSingleton<ConnectionsCache>.Instance.OnConnect(true, this._connectionId, this._rc);

			if (this._isFirstLogin)
			{
				ConcreteAnalyticsEvents.SHRegClient();
			}

			ClientServerAnalytics.Instance.CurrentPack.ConnectionId = this._connectionId;
			ClientServerAnalytics.Instance.CurrentPack.GameServer = SimpleSingleton<GlobalManager>.Instance.Prefs.ServerName;
			ClientServerAnalytics.Instance.SaveOnePack(ClientServerAnalytics.Instance.CurrentPack.Path);

			// The version is saved only after a successful login. After a failed one, the next
			// reply is still compared with the last good version.
			if (this.Rc == 0)
			{
				// Replaces the registered "authorizationerror" handler with a new instance, so
				// later error messages are parsed by a clean object.
				SimpleSingleton<GlobalManager>.Instance.Requests["authorizationerror"] = new LobbyAuthorizationError();

				if (!string.IsNullOrEmpty(this._version))
				{
					CustomPlayerPrefs.SetString("version", this.Version);
					CustomPlayerPrefs.Save();
				}
			}
			else if (!SimpleSingleton<PopupController>.Instance.HasPopup<LoadingPopup>())
			{
				SimpleSingleton<PopupController>.Instance.ShowLoadingPopup();
			}
		}
	}
}
