/*
 * Builds display text from a JSON object of per-locale templates, filling %(key)s placeholders
 * from a parameter object. It rebuilds the text through Notify whenever LocalePrefs reports a
 * locale change. The string-only constructor bypasses all of this, and BuiltString returns that
 * string as given.
 */
using Assets.Plugins;
using Assets.Scripts.Engine;
using Assets.Scripts.Localization;

using System.Text.RegularExpressions;

namespace Assets.Scripts.Game {
	public class ParametrizedString : IObserver
	{
		private JSONObject _str;
		private JSONObject _prms;
		private string _builtString;
		private string _overrideString = null;
		private bool _dontFix;

		public ParametrizedString(JSONObject str, JSONObject prms, bool dontFix = false)
		{
			this._str = str;
			this._prms = prms;
			this._dontFix = dontFix;
			UpdateString();
			SimpleSingleton<LocalePrefs>.Instance.RegisterObserver(this);
		}
		
		/// <summary>
		/// This constructor does not register as an observer, and IsNull stays false.
		/// </summary>
		public ParametrizedString(string str)
		{
			this._overrideString = str;
		}

		#region public
		public string BuiltString
		{
			get
			{
				return _overrideString==null ? this._builtString : this._overrideString;
			}
		}
		public bool IsNull { get; private set; }
		#endregion

		private void UpdateString()
		{
			// In the old format, _str is used directly as a plain string, with no locale lookup or
			// placeholders.
			if (UnitySingleton<PrefsManager>.Instance.EnableOldFormat)
			{
				IsNull = _str.IsNull;
				this._builtString = (!IsNull) ? _str.str : string.Empty;
				return;
			}
			if (_str != null && _str.HasField(SimpleSingleton<LocalePrefs>.Instance.CurrentLocale))
			{
				var str = _str[SimpleSingleton<LocalePrefs>.Instance.CurrentLocale].str;
				if (str == null)
				{
					_builtString = string.Empty;
				}
				else
				{
					// Group 1 holds the key: in "%(count)s left" with parameters {"count":5}, the
					// match is replaced by 5, since a non-string value is written with ToString.
					var regex = new Regex("%\\(([\\w]+)\\)s");
					if (this._dontFix)
					{
						_builtString = regex.Replace(str, new MatchEvaluator(SetParams));
					}
					else
					{
						// Unless dontFix was passed, the result also goes through
						// StringUtils.FixJpnString.
						_builtString = StringUtils.FixJpnString(regex.Replace(str, new MatchEvaluator(SetParams)));
					}
				}
				IsNull = false;
			}
			else
			{
				_builtString = string.Empty;
				IsNull = true;
			}
		}

		private string SetParams(Match m)
		{
			var key = m.Groups[1].ToString();
			var prm = string.Empty;
			// A key missing from the parameters, or no parameters at all, becomes an empty string.
			if (_prms != null && _prms.HasField(key))
			{
				if (_prms[key].IsString)
				{
					prm = _prms[key].str;
				}
				else
				{
					prm = _prms[key].ToString();
				}
			}
			return prm;
		}

		/// <summary>
		/// Unlike the built string, this returns null for an absent locale and never applies
		/// FixJpnString.
		/// </summary>
		public string StringForLocale(string locale)
		{
			if (_str != null && _str.HasField(locale))
			{
				var str = _str[locale].str;
				if (str == null)
				{
					return string.Empty;
				}
				var regex = new Regex("%\\(([\\w]+)\\)s");
				return regex.Replace(str, new MatchEvaluator(SetParams));
			}
			return null;
		}


		public void Notify()
		{
			UpdateString();
		}

		public override string ToString()
		{
			return this.BuiltString;
		}
	}
}
