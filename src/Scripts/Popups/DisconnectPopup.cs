using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Localization;

namespace Assets.Scripts.Popups
{
    /// <summary>
    /// Shown by MainMenuManager when the main connection is lost and is not being restored; it
    /// tells the player about the connection problem, and closing it logs out to sign in again.
    /// </summary>
    public class DisconnectPopup : InformationPopup
    {
        protected override void Awake()
        {
            base.Awake();
            IsError = true;
            SetContentText(SimpleSingleton<Strings>.Instance.GetString("sorry_connection_problems"));
            CloseAction = () => UnitySingleton<MainMenuManager>.Instance.Logout();
        }
    }
}
