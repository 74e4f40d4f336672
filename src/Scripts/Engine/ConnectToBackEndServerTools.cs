/*
 * Turns a backend result code into feedback for the user. HandleRC shows the invalid-login popup
 * for any non-zero code, with a message chosen by code, and can quit the app when the popup
 * closes. ConnectionProblems tells which codes count as connection trouble.
 */
using UnityEngine;
using Assets.Scripts.Popups;
using Assets.Scripts.Localization;

namespace Assets.Scripts.Engine
{
    public class ConnectToBackEndServerTools
    {
        public static InformationPopup HandleRC(int rc, bool closeApp)
        {
            if (rc == 0)
            {
                return null;
            }
            GameObject o = PopupController.Instance.ShowInvalidLoginPopup();
            InformationPopup popup = o.GetComponent<InformationPopup>();
            if (closeApp)
			{
				// With closeApp set, closing the popup calls Application.Quit.
				popup.CloseEvent += new InformationPopup.CloseDelegate(Application.Quit);
			}
			// Codes 13, 33 and 2 each select their own localized text; every other non-zero code
			// falls through to the generic connection-problems text.
			switch (rc)
			{
				case 13:
					popup.SetContentText(SimpleSingleton<Assets.Scripts.Localization.Strings>.Instance.GetString("steam_services_unavailable"));
					return popup;
				case 33:
					popup.SetContentText(SimpleSingleton<Assets.Scripts.Localization.Strings>.Instance.GetString("android_gps_unavailable"));
					return popup;
				case 2:
					popup.SetContentText(SimpleSingleton<Assets.Scripts.Localization.Strings>.Instance.GetString("sorry_invalid_credentials"));
					return popup;
			}
			popup.SetContentText(SimpleSingleton<Assets.Scripts.Localization.Strings>.Instance.GetString("sorry_connection_problems"));
			return popup;
        }

        public static bool ConnectionProblems(int rc)
        {
            // Only 0, 2 and 13 return false; 33 returns true even though HandleRC gives it its own
            // message.
            switch (rc)
            {
                case 0:
                case 2:
                case 13:
                    return false;
            }

            return true;
        }
    }
}
