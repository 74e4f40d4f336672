/*
 * Applies a full set of server translations and keeps an encoded copy on disk. Init turns each
 * translations entry into one TranslationInfo per key; all of them share that entry's message and
 * locale map. Perfom picks the text for the current locale, passes the non-empty ones to the
 * shared Strings override, and then merges the same data into the cache file. When no cache exists
 * or it decodes to empty, the raw response is written as is. Otherwise the cache is updated entry
 * by entry, so cached keys missing from this response are kept.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.FileManager;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Localization;
using UnityEngine;

// ReSharper disable once CheckNamespace

namespace Assets.Scripts.Game.Data.Translation
{
	public class FullTranslationsInfo : BaseResponse
	{
		/// <summary>
		/// Result code; any value but 0 makes Perfom do nothing.
		/// </summary>
		private int _rc;
		private long _time;
		/// <summary>
		/// Raw response, kept so that the first cache write can store it unchanged.
		/// </summary>
		private JSONObject _json;
		private List<TranslationInfo> _translationsList = new List<TranslationInfo>();

		public long Time
		{
			get { return _time; }
		}

		public FullTranslationsInfo() { }

		public override IResponse Init(JSONObject json)
		{
			_json = json;

			json.GetField(ref _rc, "rc", s =>
				{
					_rc = 0;
				});

			var jsonTime = json[TYPE_KEY_TIME];
			if (jsonTime != null)
			{
				// The time is parsed from the field's JSON text. If parsing fails, TryParse leaves
				// _time at 0, and that later skips the time update in the cache.
				long.TryParse(jsonTime.ToString(), out _time);
			}

			// Cleared so that a reused instance keeps no entries from an earlier Init.
			_translationsList.Clear();
			var responses = json["translations"];
			if (responses != null && responses.IsArray)
			{
				for (int i = 0; i < responses.Count; i++)
				{
					// An entry without a keys array yields no TranslationInfo at all, because one
					// object is added per key below.
					var keys = new string[]{};
					var message = string.Empty;
					var locales = new Dictionary<string, string>();

					var jsonKeys = responses[i]["keys"];
					if (jsonKeys != null && jsonKeys.IsArray)
					{
						keys = new string[jsonKeys.Count];
						for (int j = 0; j < jsonKeys.Count; j++)
						{
							keys[j] = jsonKeys[j].str;
						}
					}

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

					foreach (var key in keys)
					{
						// Every key of an entry shares the same message and the same locales
						// dictionary object; for example, keys [a, b] give two TranslationInfo
						// objects pointing at one dictionary.
						_translationsList.Add(new TranslationInfo(key, message, locales));
					}
				}
			}
			return this;
		}

		public override IResponse CreateInstance()
		{
			return new FullTranslationsInfo();
		}

		public override void Perfom()
		{
			if (_rc != 0)
				return;

			var translations = new Dictionary<string, string>();
			foreach (var translationInfo in _translationsList)
			{
				if (translationInfo == null)
					continue;

				var key = translationInfo.Key;
				string message = string.Empty;

				// English uses the base message. Other locales look up the server code mapped from
				// the client locale and stay empty if that code is missing.
				if (SimpleSingleton<LocalePrefs>.Instance.CurrentLocale == "en")
				{
					message = translationInfo.Message;
				}
				else if (translationInfo.Locales.ContainsKey(LocaleConst.GetServerLocaleCodeByClientLocaleCode(SimpleSingleton<LocalePrefs>.Instance.CurrentLocale)))
				{
					message = translationInfo.Locales[LocaleConst.GetServerLocaleCodeByClientLocaleCode(SimpleSingleton<LocalePrefs>.Instance.CurrentLocale)];
				}

				// Only non-empty messages go into the override table.
				if(!string.IsNullOrEmpty(message))
					translations.Add(key, message);
			}

			SimpleSingleton<Strings>.Instance.OverrideStrings(translations);
			// The cache is touched only after the in-memory strings are overridden, and only when
			// rc was 0.
			UpdateCachedJson();
		}

		/// <summary>
		/// Merges the current translations into the encoded cache file under the persistent data
		/// path.
		/// </summary>
		private void UpdateCachedJson()
		{
			var directory = Application.persistentDataPath;
			var fileName = directory + "/out.i18n.translations.full";
			var someJson = string.Empty;

			if (FileManager.FileExists(fileName, string.Empty))
			{
				someJson = Encoder.DecodeString(FileManager.ReadAllText(fileName));
			}

			// No readable cache yet, so the raw response is written unchanged and no merging
			// happens.
			if (string.IsNullOrEmpty(someJson))
			{
				FileManager.WriteAllText(fileName, Encoder.EncodeString(_json.ToString()));
				return;
			}
			var someFullJson = new JSONObject(someJson);
			// A zero time leaves the cached time as it was; otherwise the time is stored as a
			// float value.
			if (Time > 0)
			{
				someFullJson.SetField(TYPE_KEY_TIME, (float)Time);
			}
			var translations = someFullJson["translations"];
			if (translations != null && translations.IsArray)
			{
				// For each new entry, the cached entries are scanned for one whose keys array
				// contains the same key. The first match gets the new message and a rebuilt
				// locales object, replacing its old ones.
				for (int i = 0; i < _translationsList.Count; i++)
				{
					var find = false;
					for (int j = 0; j < translations.Count; j++)
					{
						var keys = new string[] { };
						var jsonKeys = translations[j]["keys"];
						if (jsonKeys != null && jsonKeys.IsArray)
						{
							keys = new string[jsonKeys.Count];
							for (int k = 0; k < jsonKeys.Count; k++)
							{
								keys[k] = jsonKeys[k].str;
							}
						}

						foreach (var key in keys)
						{
							if (key == _translationsList[i].Key)
							{
								translations[j].SetField(TYPE_KEY_MESSAGE, _translationsList[i].Message);
								var localesJson = new JSONObject();
								foreach (var locale in _translationsList[i].Locales)
								{
									localesJson.AddField(locale.Key, locale.Value);
								}
								translations[j].SetField("locales", localesJson);
								find = true;
								break;
							}
						}
						// Scanning stops at the first matching cached entry.
						if (find)
						{
							break;
						}
					}
					// No cached entry holds this key, so a new entry is appended with a
					// one-element keys array, the message and the locales.
					if (!find)
					{
						var newTranslation = new JSONObject();
						var listKey = new JSONObject();
						listKey.Add(_translationsList[i].Key);
						newTranslation.SetField("keys", listKey);
						newTranslation.SetField(TYPE_KEY_MESSAGE, _translationsList[i].Message);
						var newLocales = new JSONObject();
						foreach (var locale in _translationsList[i].Locales)
						{
							newLocales.AddField(locale.Key, locale.Value);
						}
						newTranslation.SetField("locales", newLocales);
						translations.Add(newTranslation);
					}
				}
			}

			// If the cache has no translations array, it is rewritten with only the time change.
			FileManager.WriteAllText(fileName, Encoder.EncodeString(someFullJson.ToString()));
		}
	}
}
