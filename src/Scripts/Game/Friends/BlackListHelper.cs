using Assets.Scripts.Log;

namespace Assets.Scripts.Game.Friends
{
    /// <summary>
    /// Blacklist requests on the main socket; the server's reply updates the ban list.
    /// </summary>
    public static class BlackListHelper
    {
        public static void RemoveFromBlackList(string uid)
        {
            if (string.IsNullOrEmpty(uid) || !MainMenuManager.HasInstance())
            {
                ScLogger.W("Cannot remove " + uid + " from the blacklist: not connected", ScLogger.ModuleType.MainSocket);
                return;
            }

            MainMenuManager.Instance.ConnectionHandler.RemoveFromBanList(uid);
        }
    }
}
