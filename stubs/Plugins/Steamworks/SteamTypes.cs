// Stand-in for Steamworks.NET's value types, enums and callback structs: plain data holders with Steam's numeric values.
namespace Steamworks
{
    /// <summary>Steam's result codes (the ones the game reads).</summary>
    public enum EResult
    {
        k_EResultOK = 1,
        k_EResultInvalidParam = 8
    }

    /// <summary>Which friends a friends-list call counts.</summary>
    [System.Flags]
    public enum EFriendFlags
    {
        k_EFriendFlagImmediate = 0x04
    }

    /// <summary>A friend's online state.</summary>
    public enum EPersonaState
    {
        k_EPersonaStateOffline = 0
    }

    /// <summary>A Steam account id (0 is no account).</summary>
    public struct CSteamID
    {
    }

    /// <summary>A Steam application id (0 is none).</summary>
    public struct AppId_t
    {
        public static readonly AppId_t Invalid = new AppId_t(0);

        public uint m_AppId;

        public AppId_t(uint value)
        {
            m_AppId = value;
        }
    }

    /// <summary>A game id built from an application id; converts to the ulong the callbacks carry.</summary>
    public struct CGameID
    {
        public ulong m_GameID;

        public CGameID(AppId_t nAppID)
        {
            m_GameID = nAppID.m_AppId;
        }

        public static explicit operator ulong(CGameID id)
        {
            return id.m_GameID;
        }
    }

    /// <summary>The handle of a session ticket (0 is none).</summary>
    public struct HAuthTicket
    {
        public static readonly HAuthTicket Invalid = new HAuthTicket();

    }

    /// <summary>Posted when a session ticket is ready (never, without a Steam client).</summary>
    public struct GetAuthSessionTicketResponse_t
    {
        public EResult m_eResult;
    }

    /// <summary>Posted when the Steam overlay opens or closes (never, without a Steam client).</summary>
    public struct GameOverlayActivated_t
    {
    }

    /// <summary>Posted when the user's stats arrive.</summary>
    public struct UserStatsReceived_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    /// <summary>Posted when stats were stored.</summary>
    public struct UserStatsStored_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    /// <summary>Posted when an achievement was stored or made progress.</summary>
    public struct UserAchievementStored_t
    {
        public ulong m_nGameID;
        public string m_rgchAchievementName;
        public uint m_nCurProgress;
        public uint m_nMaxProgress;
    }
}
