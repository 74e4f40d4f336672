/*
 * Builds the in.authorization JSON message that identifies the client by its device unique id,
 * adding the current locale and the running platform's name.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Localization;
using UnityEngine;

namespace Assets.Scripts.ClientServerInteraction
{
	public class HidAuthorizationType : IAuthorizationType
	{
		public JSONObject GetAuthorizationMessage()
		{
            var json = new JSONObject();
            json.AddField("type", "in.authorization");
            json.AddField("hid", ClientServerTools.DeviceUniqueId);
            json.AddField("language", LocalePrefs.Instance.CurrentLocale);
            json.AddField("platform", Application.platform.ToString());

			return json;
		}
	}
}
