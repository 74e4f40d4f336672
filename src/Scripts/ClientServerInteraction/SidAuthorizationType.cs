/*
 * Builds the in.authorization JSON message that authenticates with the stored session id, adding
 * the full client version and platform name. The language field is added only when the old message
 * format is disabled.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Launchie;
using Assets.Plugins;
using Assets.Scripts.Localization;
using UnityEngine;

namespace Assets.Scripts.ClientServerInteraction
{
	/// <summary>
	/// Sid authorization.
	/// </summary>
	public class SidAuthorizationType : IAuthorizationType
	{
		public JSONObject GetAuthorizationMessage()
		{
            var json = new JSONObject();
		    json.AddField("type", "in.authorization");
		    json.AddField("sid", GlobalManager.Instance.Prefs.Sid);
		    json.AddField("version", LaunchieSettings.Instance.FullVersion);
		    json.AddField("platform", Application.platform.ToString());
            if (PrefsManager.Instance.EnableOldFormat == false)
            {
                json.AddField("language", LocalePrefs.Instance.CurrentLocale);
            }

			return json;
		}
	}
}
