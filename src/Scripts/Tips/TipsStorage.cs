/*
 * Holds the localized strings whose keys start with "splash_tip_" and hands out a random one; the
 * list is rebuilt each time LocalePrefs calls Notify on this registered observer.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Localization;
using UnityEngine;

namespace Assets.Scripts.Tips
{
	public class TipsStorage : SimpleSingleton<TipsStorage>, IObserver
	{
		private List<string> _tips = new List<string>();

		public string RandomTip
		{
			get
			{
				// Random.Range with ints excludes the upper bound, so the index stays within
				// 0..Count-1; an empty list yields string.Empty.
				return (_tips.Count <= 0) ? string.Empty : _tips[Random.Range(0, _tips.Count)];
			}
		}

		public TipsStorage()
		{
			SimpleSingleton<LocalePrefs>.Instance.RegisterObserver(this);
			InitTips();
		}

		private void InitTips()
		{
			// Cleared first so a reload replaces the tips rather than appending duplicates.
			_tips.Clear();
			foreach (string stringsWithPrefix in SimpleSingleton<Strings>.Instance.GetStringsWithPrefix("splash_tip_"))
			{
				_tips.Add(SimpleSingleton<Strings>.Instance.GetString(stringsWithPrefix));
			}
		}

		public void Notify()
		{
			InitTips();
		}
	}
}
