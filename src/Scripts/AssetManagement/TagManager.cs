/*
 * Maps resource tag names to bits of a 32-bit mask and back. Bits 0–15 hold up to sixteen global
 * tags, bits 16–23 hold local tags, and bits 24–31 hold a language code stored as a number, not
 * one bit per language. Tags and language codes are registered first. GetMask and
 * DispatchNamedString then turn names into masks, while GetNamedString and GetShortNamedString
 * turn masks back into text. ValidateGameStateTagsMask builds the current locale and device mask
 * and tells the ResourceManager when the language changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Engine;
using Assets.Scripts.Localization;
using UnityEngine;

namespace Assets.Scripts.AssetManagement
{
	public class TagManager
	{
		[Flags]
		public enum TagFlags : byte
		{
			NONE = 0,
			LOCAL_TAG = 1
		}

		private class TagDescriptor
		{
			public byte Weight;

			public TagFlags Flags;
		}

		private const byte GLOBAL_TAG_START = 0;

		private const byte GLOBAL_TAG_END = 15;

		private const byte LOCAL_TAG_START = 16;

		private const byte LOCAL_TAG_END = 23;

		private const byte LANG_CODE_START = 24;

		private const byte LANG_CODE_END = 31;

		/// <summary>
		/// Indexed by global weight. RegisterGlobalTag fills it and GetShortNamedString reads it.
		/// </summary>
		private string[] m_GlobalShortNames = new string[16];

		/// <summary>
		/// Next free global bit. Once it passes 15, further global registrations are refused.
		/// </summary>
		private byte m_GlobalTagBit;

		private Dictionary<string, TagDescriptor> m_Tags = new Dictionary<string, TagDescriptor>();

		private Dictionary<string, int> m_LangCodes = new Dictionary<string, int>();

		/// <summary>
		/// Language mask seen by the last ValidateGameStateTagsMask call; zero until the first
		/// call.
		/// </summary>
		private int oldLangMask;

		public int GameStateTagsMask { get; private set; }

		public int LocalTagsBitMask { get; private set; }

		public int LangCodeBitMask { get; private set; }

		public int GlobalTagsBitMask { get; private set; }

		/// <summary>
		/// Builds the three bit ranges: 0x0000FFFF for global tags, 0x00FF0000 for local tags, and
		/// bits 24–31 for the language code.
		/// </summary>
		public TagManager()
		{
			LocalTagsBitMask = 0;
			for (int i = LOCAL_TAG_START; i <= LOCAL_TAG_END; i++)
			{
				LocalTagsBitMask |= 1 << i;
			}
			GlobalTagsBitMask = 0;
			for (int j = GLOBAL_TAG_START; j <= GLOBAL_TAG_END; j++)
			{
				GlobalTagsBitMask |= 1 << j;
			}
			LangCodeBitMask = 0;
			for (int k = LANG_CODE_START; k <= LANG_CODE_END; k++)
			{
				LangCodeBitMask |= 1 << k;
			}
		}

		public string RemoveLangCodeFromPath(string path)
		{
			string result = path;
			// Removes a leading registered language folder: with "en" registered, "en/ui/icon"
			// becomes "ui/icon". Other paths come back unchanged.
			foreach (string key in m_LangCodes.Keys)
			{
				if (result.StartsWith(key + Path.AltDirectorySeparatorChar))
				{
					result = result.Substring(key.Length + 1);
				}
			}
			return result;
		}

		public void Clear()
		{
			m_GlobalTagBit = 0;
			m_Tags.Clear();
			m_LangCodes.Clear();
		}

		public void RegisterGlobalTag(string tag, string shortname)
		{
			tag = tag.ToLower();
			TagDescriptor value = null;
			if (!m_Tags.TryGetValue(tag, out value))
			{
				if (m_GlobalTagBit > GLOBAL_TAG_END)
				{
					Debug.LogError("ResourceManager->TagManager> global scope depleted. Registration of " + tag + " canceled");
					return;
				}
				value = new TagDescriptor
				{
					Weight = m_GlobalTagBit++
				};
				m_Tags.Add(tag, value);
			}
			// An existing local tag is not converted and no short name is recorded for it.
			if ((value.Flags & TagFlags.LOCAL_TAG) != 0)
			{
				Debug.LogError("ResourceManager->TagManager> local tag passed as global. Convertation not allowed");
				return;
			}
			// A null or empty short name falls back to the lowercased tag.
			m_GlobalShortNames[value.Weight] = ((!string.IsNullOrEmpty(shortname)) ? shortname : tag);
		}

		public void RegisterLangCode(string lang, int code)
		{
			// Shifts the code into the top byte, so code 3 becomes 3 << 24. GetMask searches with
			// a lowercased key, so only lowercase language names can match. Adding the same name
			// twice throws.
			m_LangCodes.Add(lang, (code << LANG_CODE_START) & LangCodeBitMask);
		}

		public void RegisterLocalTagsSet(string[] tagsSet)
		{
			// Weights restart at 16 on every call and go only to tags not yet known, so ["a", "b"]
			// gives a bit 16 and b bit 17. At most eight new tags fit.
			byte nextWeight = LOCAL_TAG_START;
			foreach (string text in tagsSet)
			{
				string key = text.ToLower();
				TagDescriptor value = null;
				if (m_Tags.TryGetValue(key, out value))
				{
					if ((value.Flags & TagFlags.LOCAL_TAG) == 0)
					{
						Debug.LogError("ResourceManager->TagManager> global tag passed as local. Convertation not allowed");
					}
					continue;
				}
				if (nextWeight > LOCAL_TAG_END)
				{
					Debug.LogError("ResourceManager->TagManager> local scope depleted. Registration of " + key + " canceled");
					continue;
				}
				value = new TagDescriptor
				{
					Weight = nextWeight++
				};
				value.Flags |= TagFlags.LOCAL_TAG;
				m_Tags.Add(key, value);
			}
		}

		public void ValidateGameStateTagsMask()
		{
			// Only the locale's mask is compared, so a screen change alone never triggers cleanup.
			// The first language seen is only recorded.
			int mask = GetMask(SimpleSingleton<LocalePrefs>.Instance.CurrentLocale);
			GameStateTagsMask = mask | GetMask(new string[2]
			{
				(!Versions.IsSmallScreen) ? "largescreen" : "smallscreen",
				"mobile"
			});
			if (mask != oldLangMask)
			{
				if (oldLangMask != 0)
				{
					SimpleSingleton<ResourceManager>.Instance.CleanUpOnLangSwitch(oldLangMask);
				}
				oldLangMask = mask;
			}
		}

		public int GetMask(string tag)
		{
			int mask = 0;
			tag = tag.ToLower();
			TagDescriptor value = null;
			byte result;
			// A number selects its bit directly, which is how GetNamedString writes local tags:
			// "17" gives 1 << 17.
			if (byte.TryParse(tag, out result))
			{
				mask = 1 << (int)result;
			}
			// A registered tag replaces any numeric result. An unknown, non-numeric name gives 0.
			if (m_Tags.TryGetValue(tag, out value))
			{
				mask = 1 << value.Weight;
			}
			int langCode;
			if (m_LangCodes.TryGetValue(tag, out langCode))
			{
				// A language code replaces only the top byte and keeps the other bits.
				mask = ((mask & ~LangCodeBitMask) | langCode);
			}
			return mask;
		}

		public int GetMask(string[] tag)
		{
			int mask = 0;
			foreach (string singleTag in tag)
			{
				mask |= GetMask(singleTag);
			}
			return mask;
		}

		public string GetNamedString(int tagMask)
		{
			// Global tags are written by name and local tags by weight, each after a dot in
			// dictionary order, and a matching language is prefixed. With "en" as code 1, "hd" at
			// bit 0 and a local tag at bit 16, the mask (1 << 24) | 1 | (1 << 16) gives
			// "en..hd.16". DispatchNamedString maps the empty part to 0, so this string converts
			// back to the same mask.
			string text = string.Empty;
			foreach (KeyValuePair<string, TagDescriptor> tagPair in m_Tags)
			{
				if ((1 << (int)tagPair.Value.Weight & tagMask) == 0)
				{
					continue;
				}
				if ((tagPair.Value.Flags & TagFlags.LOCAL_TAG) == 0)
				{
					text = text + "." + tagPair.Key;
				}
				else
				{
					text = text + "." + tagPair.Value.Weight;
				}
			}
			int langMask = tagMask & LangCodeBitMask;
			foreach (KeyValuePair<string, int> langCode in m_LangCodes)
			{
				if (langCode.Value == langMask)
				{
					text = langCode.Key + "." + text;
					break;
				}
			}
			return text;
		}

		public int DispatchNamedString(string namedString)
		{
			return GetMask(namedString.Split('.'));
		}

		public string GetShortNamedString(int tagMask)
		{
			int index = 0;
			string text = string.Empty;
			foreach (string value in m_GlobalShortNames)
			{
				if (!string.IsNullOrEmpty(value) && (1 << index & tagMask) != 0)
				{
					text = text + "_" + m_GlobalShortNames[GLOBAL_TAG_START + index];
				}
				index++;
			}
			int langMask = tagMask & LangCodeBitMask;
			foreach (KeyValuePair<string, int> langCode in m_LangCodes)
			{
				if (langCode.Value == langMask)
				{
					text = langCode.Key + "." + text;
					break;
				}
			}
			// Local bits are shifted down to a number appended at the end. With short name "hd" at
			// bit 0, "en" as code 1 and bit 16 set, the result is "en._hd1".
			long localTags = ((uint)(tagMask & LocalTagsBitMask)) >> LOCAL_TAG_START;
			return text + ((localTags <= 0) ? string.Empty : localTags.ToString());
		}
	}
}
