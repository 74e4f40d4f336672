using Assets.Scripts.Analytics;
using Assets.Scripts.Log;

namespace Assets.Scripts.Engine
{
    /// <summary>
    /// Starts the application session once, on the first scene load: the session statistics are
    /// created then, so the session number is counted once per launch and the saved streaks are
    /// loaded before any match.
    /// </summary>
    public class SessionLoader : SimpleSingleton<SessionLoader>
    {
        protected SessionLoader()
        {
            SessionStatistics statistics = SimpleSingleton<SessionStatistics>.Instance;
            SimpleSingleton<CrossSessionStatistics>.Instance.EmptyMethodToCreateInstance();
            ScLogger.I("Session " + statistics.SessionNumber + " started", ScLogger.ModuleType.Analytics);
        }
    }
}
