// Stand-in for Steamworks.NET's API classes (SteamUser, SteamFriends, SteamUserStats, SteamUtils): answers as if the Steam client is not running.
namespace Steamworks
{
    /// <summary>The signed-in Steam user: with no Steam client there is no session ticket.</summary>
    public static class SteamUser
    {
        /// <summary>Writes no ticket: pcbTicket is 0 and the handle is invalid; no response callback follows.</summary>
        public static HAuthTicket GetAuthSessionTicket(byte[] pTicket, int cbMaxTicket, out uint pcbTicket)
        {
            pcbTicket = 0;
            return HAuthTicket.Invalid;
        }
    }

    /// <summary>The Steam friends list and overlay: no friends, no overlay without a Steam client.</summary>
    public static class SteamFriends
    {
        public static int GetFriendCount(EFriendFlags iFriendFlags)
        {
            return 0;
        }

        /// <summary>There are no friends, so every index gives the empty id.</summary>
        public static CSteamID GetFriendByIndex(int iFriend, EFriendFlags iFriendFlags)
        {
            return new CSteamID();
        }

        public static string GetFriendPersonaName(CSteamID steamIDFriend)
        {
            return string.Empty;
        }

        public static EPersonaState GetFriendPersonaState(CSteamID steamIDFriend)
        {
            return EPersonaState.k_EPersonaStateOffline;
        }

        /// <summary>The overlay needs the Steam client: nothing opens and no GameOverlayActivated_t follows.</summary>
        public static void ActivateGameOverlayToWebPage(string pchURL)
        {
        }
    }

    /// <summary>Stats and achievements: every request fails without a Steam client and no callback follows.</summary>
    public static class SteamUserStats
    {
        public static bool RequestCurrentStats()
        {
            return false;
        }

        public static bool GetStat(string pchName, out int pData)
        {
            pData = 0;
            return false;
        }

        public static bool SetStat(string pchName, int nData)
        {
            return false;
        }

        public static bool StoreStats()
        {
            return false;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = false;
            return false;
        }

        public static bool SetAchievement(string pchName)
        {
            return false;
        }

        public static string GetAchievementDisplayAttribute(string pchName, string pchKey)
        {
            return string.Empty;
        }

        public static bool ResetAllStats(bool bAchievementsToo)
        {
            return false;
        }
    }

    /// <summary>Steam utilities: no app id without a Steam client.</summary>
    public static class SteamUtils
    {
        public static AppId_t GetAppID()
        {
            return AppId_t.Invalid;
        }
    }
}
