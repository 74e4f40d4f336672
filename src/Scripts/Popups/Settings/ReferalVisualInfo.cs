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

    /// <summary>
    /// Each call replaces both texts, so AddBrackets has to run after Init or its brackets are
    /// lost.
    /// </summary>
    public void Init(string rank, string name, int secondsToEnd)
    {
      this._rank_and_name.text = rank + " " + name;
      int num1 = ReferralsConsts.SecondsToDays(secondsToEnd);
      int num2 = ReferralsConsts.SecondsToHours(secondsToEnd);
      int num3 = ReferralsConsts.SecondsToMinutes(secondsToEnd);
      string str = string.Empty;
      // Only the largest nonzero unit is shown, so the three helper results are checked from days
      // down to minutes.
      if (num1 > 0)
      {
        // Picks the plural form from the count: 1 uses "days_left_1", 21 or 31 use "days_left_x1",
        // 2-4 and 22-24 use "days_left_2_3_4", anything else uses "days_left_many". The num1 / 10
        // == 1 test only excludes 10-19, so 111 or 112 still take the x1 or 2_3_4 form.
        str = num1 != 1 ? (num1 % 10 != 1 || num1 / 10 == 1 ? (num1 % 10 < 2 || num1 % 10 > 4 || num1 / 10 == 1 ? "days_left_many" : "days_left_2_3_4") : "days_left_x1") : "days_left_1";
        this._days.text = string.Format(SimpleSingleton<Strings>.Instance.GetString(str), num1.ToString());
      }
      else if (num2 > 0)
      {
        str = num2 != 1 ? (num2 % 10 != 1 || num2 / 10 == 1 ? (num2 % 10 < 2 || num2 % 10 > 4 || num2 / 10 == 1 ? "hours_left_many" : "hours_left_2_3_4") : "hours_left_x1") : "hours_left_1";
        this._days.text = string.Format(SimpleSingleton<Strings>.Instance.GetString(str), num2.ToString());
      }
      else if (num3 > 0)
      {
        str = num3 != 1 ? (num3 % 10 != 1 || num3 / 10 == 1 ? (num3 % 10 < 2 || num3 % 10 > 4 || num3 / 10 == 1 ? "minutes_left_many" : "minutes_left_2_3_4") : "minutes_left_x1") : "minutes_left_1";
        this._days.text = string.Format(SimpleSingleton<Strings>.Instance.GetString(str), num3.ToString());
      }
      else if (secondsToEnd > 0)
        this._days.text = string.Format(SimpleSingleton<Strings>.Instance.GetString("minutes_left_1"), 1);
      else
        this._days.text = string.Empty;
    }

    /// <summary>
    /// Every call adds another pair of brackets, so it should run once per Init.
    /// </summary>
    public void AddBrackets()
    {
      this._rank_and_name.text = (this._addBrackets ? "[ " : string.Empty) + this._rank_and_name.text;
      this._days.text = this._days.text + (this._addBrackets ? " ]" : string.Empty);
    }
  }
}
