/*
 * Holds one notification with a localized "Show" button label, a click callback and a countdown in
 * seconds. Since this is not a MonoBehaviour, its owner must call Update, which subtracts frame
 * time while TimeLeft is non-negative. Click runs the callback and sets TimeLeft to -1, which
 * stops the countdown.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Localization;
using UnityEngine;
public class UINotificationItem
{
	public string NotificationButtonName;

	public delegate void UINotificationClickedDelegate(UINotificationItem item);

	public UINotificationClickedDelegate ClickDelegate { get; private set; }

	public string Message { get; private set; }

	public bool ButtonEnabled { get; set; }

	public float TimeLeft { get; private set; }

	public UINotificationItem(UINotificationClickedDelegate clickDelegate, string message, float timeLeft)
	{
		NotificationButtonName = LocalizationHelper.GetString("show", CaseTranslator.Case.MakeFirstLetterUpper);
		ClickDelegate = clickDelegate;
		Message = message;
		TimeLeft = timeLeft;
		ButtonEnabled = true;
	}

	public void Click()
	{
		if (ClickDelegate != null)
		{
			ClickDelegate(this);
		}
		TimeLeft = -1f;
	}

	public void Update()
	{
		if (TimeLeft >= 0f)
		{
			TimeLeft -= Time.deltaTime;
		}
	}
}
