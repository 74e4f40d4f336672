/*
 * Abstract contract for a platform achievements backend: report progress toward a target, open the
 * achievements screen, and expose sign-in and reward-popup flags.
 */
namespace Assets.Scripts.Achievements
{
    public abstract class AbstractMobileAchievementsHandler
    {
        public abstract void ReportAchievementProgress(string id, int current, int target, bool isFinished);
        public abstract void ShowAchievements();
        public abstract bool IsAuthenticated { get; }
        public abstract bool NeedToShowPopupOnRewards { get; }
    }
}
