using Assets.Scripts.Engine;
using Assets.Scripts.Localization;

namespace Assets.Scripts.Popups
{
    /// <summary>
    /// Shown by MainMenuManager when the main connection is lost and is not being restored; it
    /// tells the player about the connection problem.
    /// </summary>
    public class DisconnectPopup : InformationPopup
    {
        protected override void Awake()
        {
            base.Awake();
            IsError = true;
            SetContentText(SimpleSingleton<Strings>.Instance.GetString("sorry_connection_problems"));
        }
    }
}
