/*
 * Shows one referral entry, with rank and name on one text and the remaining time on another. Init
 * picks the largest unit among days, hours and minutes whose ReferralsConsts conversion is above
 * zero, then formats a localized key chosen by plural form. AddBrackets wraps the two texts Init
 * wrote, so it has to be called after Init.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data.Referals;
using Assets.Scripts.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Popups.Settings
{
  public class ReferalVisualInfo : MonoBehaviour
  {
    [SerializeField]
    private Text _rank_and_name;
    [SerializeField]
    private Text _days;
    [SerializeField]
    private bool _addBrackets = true;

    public void Init(string rank, string name, int secondsToEnd)
    {
      this._rank_and_name.text = rank + " " + name;
      // A time left under one minute but still positive shows the one-minute text, and zero or
      // negative leaves the text empty.
      int days = ReferralsConsts.SecondsToDays(secondsToEnd);
      int hours = ReferralsConsts.SecondsToHours(secondsToEnd);
      int minutes = ReferralsConsts.SecondsToMinutes(secondsToEnd);
      string str = string.Empty;
      if (days > 0)
      {
        // Picks the plural form from the count: 1 uses "days_left_1", 21 or 31 use "days_left_x1",
        // 2-4 and 22-24 use "days_left_2_3_4", anything else uses "days_left_many". The days / 10
        // == 1 test only excludes 10-19, so 111 or 112 still take the x1 or 2_3_4 form.
        str = days != 1 ? (days % 10 != 1 || days / 10 == 1 ? (days % 10 < 2 || days % 10 > 4 || days / 10 == 1 ? "days_left_many" : "days_left_2_3_4") : "days_left_x1") : "days_left_1";
        // The count fills the first format placeholder of the localized string.
        this._days.text = string.Format(SimpleSingleton<Strings>.Instance.GetString(str), days.ToString());
      }
      else if (hours > 0)
      {
        // Uses the same plural-form choice as for days; for example, 23 hours takes
        // hours_left_2_3_4 and 11 hours takes hours_left_many.
        str = hours != 1 ? (hours % 10 != 1 || hours / 10 == 1 ? (hours % 10 < 2 || hours % 10 > 4 || hours / 10 == 1 ? "hours_left_many" : "hours_left_2_3_4") : "hours_left_x1") : "hours_left_1";
        this._days.text = string.Format(SimpleSingleton<Strings>.Instance.GetString(str), hours.ToString());
      }
      else if (minutes > 0)
      {
        str = minutes != 1 ? (minutes % 10 != 1 || minutes / 10 == 1 ? (minutes % 10 < 2 || minutes % 10 > 4 || minutes / 10 == 1 ? "minutes_left_many" : "minutes_left_2_3_4") : "minutes_left_x1") : "minutes_left_1";
        this._days.text = string.Format(SimpleSingleton<Strings>.Instance.GetString(str), minutes.ToString());
      }
      else if (secondsToEnd > 0)
        this._days.text = string.Format(SimpleSingleton<Strings>.Instance.GetString("minutes_left_1"), 1);
      else
        this._days.text = string.Empty;
    }

    public void AddBrackets()
    {
      // Each call adds another pair of brackets, and the next Init overwrites them.
      this._rank_and_name.text = (this._addBrackets ? "[ " : string.Empty) + this._rank_and_name.text;
      this._days.text = this._days.text + (this._addBrackets ? " ]" : string.Empty);
    }
  }
}
