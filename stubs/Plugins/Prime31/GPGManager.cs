// Stand-in for Prime31's Play Game Services event hub (GPGManager) and its data classes: the events the game subscribes to, raised by the PlayGameServices stand-in.
using System;
using System.Collections.Generic;

/// <summary>The Play Game Services result events. Raised on the main loop by <see cref="PlayGameServices"/>.</summary>
public static class GPGManager
{
    /// <summary>
    /// Only the authentication-failed and the two achievement-failed events have a raiser here, and
    /// C# lets no other class raise an event, so every other event, authenticationSucceededEvent
    /// included, never fires in this stub. Prime31's plug-in raises them as results come back from
    /// Play Game Services.
    /// </summary>
    public static event Action<string> authenticationSucceededEvent;
    public static event Action<string> authenticationFailedEvent;
    public static event Action licenseCheckFailedEvent;
    public static event Action<string> profileImageLoadedAtPathEvent;
    public static event Action<string> finishedSharingEvent;
    public static event Action<GPGPlayerInfo, string> loadPlayerCompletedEvent;
    public static event Action userSignedOutEvent;
    public static event Action<string> reloadDataForKeyFailedEvent;
    public static event Action<string> reloadDataForKeySucceededEvent;
    public static event Action<string, string> unlockAchievementFailedEvent;
    public static event Action<string, bool> unlockAchievementSucceededEvent;
    public static event Action<string, string> incrementAchievementFailedEvent;
    public static event Action<string, bool> incrementAchievementSucceededEvent;
    public static event Action<string, string> revealAchievementFailedEvent;
    public static event Action<string> revealAchievementSucceededEvent;
    public static event Action<string, string> submitScoreFailedEvent;
    public static event Action<string, Dictionary<string, object>> submitScoreSucceededEvent;
    public static event Action<string, string> loadScoresFailedEvent;
    public static event Action<List<GPGScore>> loadScoresSucceededEvent;
    public static event Action<GPGScore> loadCurrentPlayerLeaderboardScoreSucceededEvent;
    public static event Action<string, string> loadCurrentPlayerLeaderboardScoreFailedEvent;

    internal static void RaiseAuthenticationFailed(string error)
    {
        Action<string> handler = authenticationFailedEvent;
        if (handler != null)
        {
            handler(error);
        }
    }

    internal static void RaiseUnlockAchievementFailed(string achievementId, string error)
    {
        Action<string, string> handler = unlockAchievementFailedEvent;
        if (handler != null)
        {
            handler(achievementId, error);
        }
    }

    internal static void RaiseIncrementAchievementFailed(string achievementId, string error)
    {
        Action<string, string> handler = incrementAchievementFailedEvent;
        if (handler != null)
        {
            handler(achievementId, error);
        }
    }
}

/// <summary>The signed-in player's profile.</summary>
public class GPGPlayerInfo
{
    public string name = string.Empty;
}

/// <summary>A leaderboard score.</summary>
public class GPGScore
{
}

/// <summary>The kinds of achievement.</summary>
public enum GPGAchievementType
{
    Normal = 0,
    Incremental = 1
}

/// <summary>What the service holds about one achievement.</summary>
public class GPGAchievementMetadata
{
    public string achievementId;
    public int type;
    public int completedSteps;
    public int numberOfSteps;
}
