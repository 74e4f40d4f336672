/*
 * Gives the player two choices: Restart turns on one-session autologin and logs out, and NotNow
 * simply closes the popup.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using UnityEngine;

namespace Assets.Scripts
{
    public class NewSessionPopup : MonoBehaviour
    {
        public void Restart()
        {
            // The flag is set before Logout is called, so it is already in place while the logout
            // runs.
            SimpleSingleton<AutologinSettings>.Instance.OneSessionAutologin = true;
            UnitySingleton<MainMenuManager>.Instance.Logout(false);
        }

        public void NotNow()
        {
            DestroyImmediate(gameObject);
        }
    }
}
