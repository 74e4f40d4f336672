/*
 * Holds translations for lookup on demand instead of applying them. Init reads one TranslationInfo
 * per translations entry, each with a single key, a message and a locale map, and Perfom does
 * nothing. Callers use GetTranslationInfo to get a key's text for the current locale, using the
 * base message for English.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Localization;
using UniLinq;

// ReSharper disable once CheckNamespace

namespace Assets.Scripts.Game.Data.Translation
{
	public class UniversalTranslationsInfo : BaseResponse
	{
		private int _rc;
		private List<TranslationInfo> _translationsList = new List<TranslationInfo>();

		public UniversalTranslationsInfo() { }

		public override IResponse Init(JSONObject json)
		{
			json.GetField(ref _rc, "rc", s =>
				{
					_rc = 0;
				});

			json.GetField(ref _rc, "rc", s =>
				{
					_rc = 0;
				});

			// Cleared so that repeated Init calls replace the entries instead of appending to
			// them.
			_translationsList.Clear();
			var responses = json["translations"];
			if (responses != null && responses.IsArray)
			{
				for (int i = 0; i < responses.Count; i++)
				{
					var key = string.Empty;
					var message = string.Empty;
					var locales = new Dictionary<string, string>();

					// A missing key or message becomes an empty string, so the entry is still
					// kept.
					responses[i].GetField(ref key, "key", x =>
						{
							key = string.Empty;
						});
					responses[i].GetField(ref message, TYPE_KEY_MESSAGE, x =>
						{
							message = string.Empty;
						});

					var jsonLocales = responses[i]["locales"];
					if (jsonLocales != null && jsonLocales.keys != null)
					{
						foreach (var jKey in jsonLocales.keys)
						{
							locales.Add(jKey, jsonLocales[jKey].str);
						}
					}
					_translationsList.Add(new TranslationInfo(key, message, locales));
				}
			}
			return this;
		}

		public override IResponse CreateInstance()
		{
			return new UniversalTranslationsInfo();
		}

		public override void Perfom()
		{
		}

		/// <summary>
		/// Uses the first entry with a matching key. Unknown keys give an empty string instead of
		/// null. So does any non-English locale whose mapped server code has no text in the entry.
		/// </summary>
		public string GetTranslationInfo(string key)
		{
			var translationInfo = _translationsList.FirstOrDefault(t => t.Key == key);
			if (translationInfo != null)
			{
				if (SimpleSingleton<LocalePrefs>.Instance.CurrentLocale == "en")
				{
					return translationInfo.Message;
				}

				if (translationInfo.Locales.ContainsKey(LocaleConst.GetServerLocaleCodeByClientLocaleCode(SimpleSingleton<LocalePrefs>.Instance.CurrentLocale)))
				{
					return translationInfo.Locales[LocaleConst.GetServerLocaleCodeByClientLocaleCode(SimpleSingleton<LocalePrefs>.Instance.CurrentLocale)];
				}

				return string.Empty;
			}
			return string.Empty;
		}
	}
}
