/*
 * Replaces UI strings with texts sent by the server. Init keeps only the text for the current
 * locale from each entry under "texts". Perfom passes the resulting key-to-text map to
 * Strings.OverrideStrings.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Localization;

namespace Assets.Scripts.Game.Data
{
	public class LocalizationTexts : BaseResponse
	{
		private const string TYPE_KEY_TEXTS = "texts";

		private readonly Dictionary<string, string> _phrases = new Dictionary<string, string>();

		public LocalizationTexts()
		{
		}

		public override IResponse CreateInstance()
		{
			return new LocalizationTexts();
		}

		public override IResponse Init(JSONObject obj)
		{
			// Cleared first so that texts from an earlier parse or locale do not linger.
			this._phrases.Clear();

			var currentLocale = SimpleSingleton<LocalePrefs>.Instance.CurrentLocale;

			if (obj.HasField(TYPE_KEY_TEXTS))
			{
				var textObj = obj[TYPE_KEY_TEXTS];
				foreach (var key in textObj.keys)
				{
					// Entries with no text for the current locale are skipped, so those strings
					// keep their existing value.
					if (textObj[key].HasField(currentLocale))
					{
						this._phrases.Add(key, textObj[key][currentLocale].str);
					}
				}
			}

			return this;
		}

		public override void Perfom()
		{
			Strings.Instance.OverrideStrings(this._phrases);
		}
	}
}
