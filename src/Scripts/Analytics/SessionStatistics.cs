/*
 * Holds analytics counters for one app session: money spent, currency type, matches played, win
 * and loss streaks, a device-based user id and a session number persisted across launches.
 * Counters only grow through the Increase methods, and the two streak counters reset each other.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Serialization;
using UnityEngine;

namespace Assets.Scripts.Analytics {
public class SessionStatistics : SimpleSingleton<SessionStatistics>
{
    public const string SESSION_NUMBER_KEY = "session_number";
    string _userId;
    string _userName;
    decimal _realCurrencySpent;
    string _currencyType;
    decimal _softCurrencySpent;
    int _matchesPlayed;
    int _winsInRow;
    int _failsInRow;
    int _sessionNumber;

    /// <summary>
    /// Each construction reads the stored session number (0 if absent), keeps it, then stores it
    /// plus one and saves. So the first session reports 0, the next 1, and so on.
    /// </summary>
    public SessionStatistics()
    {
        RealCurrencySpent = 0;
        SoftCurrencySpent = 0;
        MatchesPlayed = 0;
        _winsInRow = 0;
        _failsInRow = 0;
        _sessionNumber = CustomPlayerPrefs.GetInt(SESSION_NUMBER_KEY,0);
        CustomPlayerPrefs.SetInt(SESSION_NUMBER_KEY, _sessionNumber+1);
        CustomPlayerPrefs.Save();
    }

    public string UserId
    {
        get
        {
            // Resolved lazily and cached; UserName uses the same device identifier, so both
            // properties return the same value.
            if (_userId == null)
            {
               _userId = SystemInfo.deviceUniqueIdentifier;
            }
            return _userId;
        }
    }

    public int SessionNumber
    {
        get
        {
            return _sessionNumber;
        }
    }

    public string UserName
    {
        get
        {
            if (_userName == null)
            {
                _userName = SystemInfo.deviceUniqueIdentifier;
            }
            return _userName;
        }
    }

    public decimal RealCurrencySpent
    {
        get { return _realCurrencySpent; }
        private set { _realCurrencySpent = value; }
    }

    public decimal SoftCurrencySpent
    {
        get { return _softCurrencySpent; }
        private set { _softCurrencySpent = value; }
    }

    public int MatchesPlayed
    {
        get { return _matchesPlayed; }
        private set { _matchesPlayed = value; }
    }

    public string CurrencyType
    {
        get 
        {
            // Reports "None" until IncreaseRealCurrencyCounter sets a type; later calls replace
            // it, so only the latest purchase's currency is kept.
            if (_currencyType == null)
                return "None";
            return _currencyType; 
        }
        private set { _currencyType = value; }
    }

    public void IncreaseMatchesCounter()
    {
        MatchesPlayed += 1;
    }

    public void IncreaseRealCurrencyCounter(decimal realCurrency, string currencyType)
    {
        // Amounts are summed regardless of currency, so purchases in different currencies add into
        // one total.
        RealCurrencySpent += realCurrency;
        CurrencyType = currencyType;        
    }

    public void IncreaseSoftCurrencyCount(decimal softCurrency)
    {
        SoftCurrencySpent += softCurrency;
    }

    public int WinsInRow
    {
        get { return _winsInRow; }
    }

    public int FailsInRow
    {
        get { return _failsInRow; }
    }

    /// <summary>
    /// Example: win, win, loss leaves WinsInRow 0 and FailsInRow 1; a following win gives 1 and 0.
    /// </summary>
    public void IncreaseWinCount()
    {
        _failsInRow = 0;
        _winsInRow++;
    }

    public void IncreaseFailsCount()
    {
        _winsInRow = 0;
        _failsInRow++;
    }
}
}
