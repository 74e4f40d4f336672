/*
 * Plays a background alert when notified while the app is unfocused. It registers with
 * BackgroundNotificationHelper in LateAwake and unregisters on destroy. Each Notify checks the
 * focus flag kept by OnApplicationFocus and the ShowNotifications setting, which is persisted in
 * custom player prefs.
 */
using System;
using Assets.Scripts.Engine;
using Assets.Scripts.Serialization;

using UnityEngine;

namespace Assets.Scripts {
public class AppWindowExpandChecker : UnitySingleton<AppWindowExpandChecker>, IObserver
{
	#region members

	private const uint UNLOCK = 2;
	private const uint LOCK = 1;

	private const int WM_SYSCOMMAND = 0x112;
	private const int SC_RESTORE = 0xF120;

	/// <summary>
	/// Starts false, so a notification before the first focus callback plays the sound if
	/// notifications are enabled.
	/// </summary>
	private bool _isFocused;
	IntPtr _window;
    public const string SHOW_NOTIFICATIONS_KEY = "show_background_notifications";

	#endregion

    public bool ShowNotifications
    {
        get { return _showNotifications; }
        set
        {
            _showNotifications = value;
            Save();
        }
    }

	void OnApplicationFocus(bool stateFocus)
	{
		_isFocused = stateFocus;
	}

	void OnDestroy()
	{
		SimpleSingleton<BackgroundNotificationHelper>.Instance.RemoveObserver(this);
	}

    bool _showNotifications = true;

	#region custom

    public void Notify()
    {
        CheckAndExpandIfNeeded();
    }

	protected override void LateAwake()
	{
		base.LateAwake();

		DontDestroyAfterLogout();

		SimpleSingleton<BackgroundNotificationHelper>.Instance.RegisterObserver(this);
        // The stored value defaults to 1, so notifications are on unless turned off; assigning
        // through the property also writes the value back via Save.
        ShowNotifications = CustomPlayerPrefs.GetInt(SHOW_NOTIFICATIONS_KEY, 1) == 1;
	}

    void Save()
    {
        CustomPlayerPrefs.SetInt(SHOW_NOTIFICATIONS_KEY, _showNotifications ? 1 : 0);
    }

	private void CheckAndExpandIfNeeded()
	{
		if ( !_isFocused && ShowNotifications ) 
		{
            UnitySingleton<AudioStorage>.Instance.PlayCustomSound("sfx_background_alert", false);
		}
	}
	
	#endregion

	void Start()
	{
	}
}
}
