// Stand-in for Prime31's PlayGameServices: a device without Google Play services, so sign-in fails and nothing is signed in.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Google Play Game Services as on a device where they are missing: authenticate reports
/// SERVICE_MISSING through GPGManager on the next frame, the player stays signed out, and
/// achievement calls report failure the same way.
/// </summary>
public static class PlayGameServices
{
    private const string ServiceMissing = "SERVICE_MISSING";
    private const string NotSignedIn = "not signed in";

    /// <summary>Starts sign-in; it fails (SERVICE_MISSING) on the next frame.</summary>
    public static void authenticate()
    {
        EngineLoop.Post(() => GPGManager.RaiseAuthenticationFailed(ServiceMissing));
    }

    /// <summary>False: nobody is signed in.</summary>
    public static bool isSignedIn()
    {
        return false;
    }

    /// <summary>The signed-in player's profile: empty, as nobody is signed in.</summary>
    public static GPGPlayerInfo getLocalPlayerInfo()
    {
        return new GPGPlayerInfo();
    }

    /// <summary>A server auth code needs a signed-in player: empty.</summary>
    public static string getGamesServerAuthCode(string serverClientId)
    {
        return string.Empty;
    }

    /// <summary>Fails on the next frame: nobody is signed in.</summary>
    public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
    {
        EngineLoop.Post(() => GPGManager.RaiseUnlockAchievementFailed(achievementId, NotSignedIn));
    }

    /// <summary>Fails on the next frame: nobody is signed in.</summary>
    public static void incrementAchievement(string achievementId, int numSteps)
    {
        EngineLoop.Post(() => GPGManager.RaiseIncrementAchievementFailed(achievementId, NotSignedIn));
    }

    /// <summary>Nothing to reload while signed out.</summary>
    public static void reloadAchievementAndLeaderboardData()
    {
    }

    /// <summary>The achievements screen needs a signed-in player: nothing is shown.</summary>
    public static void showAchievements()
    {
    }

    /// <summary>No achievement data while signed out: an empty list.</summary>
    public static List<GPGAchievementMetadata> getAllAchievementMetadata()
    {
        return new List<GPGAchievementMetadata>();
    }
}
