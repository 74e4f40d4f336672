/*
 * Sends achievement progress to Google Play Games through the Prime31 plugin. The constructor
 * subscribes four handlers to the plugin's static unlock and increment result events, and the
 * finalizer removes them. Every result handler, success or failure, reloads the achievement and
 * leaderboard data and then logs the outcome. This keeps the cached metadata that
 * ReportAchievementProgress reads in line with the server. A progress report finds the cached
 * metadata by platform id, then either unlocks the achievement or increments it by the difference
 * between the wanted and the completed steps.
 */
using System.Linq;
using Assets.Scripts.Log;
using Prime31;


namespace Assets.Scripts.Achievements
{
    public class GoogleplayMobileAchievementsHandler : AbstractMobileAchievementsHandler
    {
        public GoogleplayMobileAchievementsHandler()
        {
            // These are static plugin events, so each handler instance created adds its own
            // subscription and receives every result.
            GPGManager.incrementAchievementFailedEvent += ReportIncrementAchievementFailed;
            GPGManager.incrementAchievementSucceededEvent += ReportIncrementAchievementFinished;
            GPGManager.unlockAchievementFailedEvent += ReportUnlockAchievementFailed;
            GPGManager.unlockAchievementSucceededEvent += ReportUnlockAchievementFinished;
        }

        ~GoogleplayMobileAchievementsHandler()
        {
            GPGManager.incrementAchievementFailedEvent -= ReportIncrementAchievementFailed;
            GPGManager.incrementAchievementSucceededEvent -= ReportIncrementAchievementFinished;
            GPGManager.unlockAchievementFailedEvent -= ReportUnlockAchievementFailed;
            GPGManager.unlockAchievementSucceededEvent -= ReportUnlockAchievementFinished;
        }

        private void ReportIncrementAchievementFailed(string id, string error)
        {
            // need to reload all the data to resync all the achievement data
            PlayGameServices.reloadAchievementAndLeaderboardData();
            
            ScLogger.D("Google Play Achievements: Report Increment Achievement id=" + id + " Failed. Error: " + error);
        }

        private void ReportIncrementAchievementFinished(string id, bool unlocked)
        {
            // need to reload all the data to resync all the achievement data
            PlayGameServices.reloadAchievementAndLeaderboardData();

            string result = "Google Play Achievements: Report Increment Achievement id="
                            + id + " Finished. Unlocked: " + unlocked;

            ScLogger.D(result);
        }

        private void ReportUnlockAchievementFailed(string id, string error)
        {
            // need to reload all the data to resync all the achievement data
            PlayGameServices.reloadAchievementAndLeaderboardData();
            
            ScLogger.D("Google Play Achievements: Report Unlock Achievement id=" + id + " Failed. Error: " + error);
        }

        private void ReportUnlockAchievementFinished(string id, bool unlocked)
        {
            // need to reload all the data to resync all the achievement data
            PlayGameServices.reloadAchievementAndLeaderboardData();
            
            string result = "Google Play Achievements: Report Unlock Achievement id=" 
                            + id + " Finished. Unlocked: " + unlocked;

            ScLogger.D(result);
        }

        public override void ShowAchievements()
        {
            PlayGameServices.showAchievements();
        }

        public override void ReportAchievementProgress(string id, int current, int target, bool isFinished)
        {
            ScLogger.D("ReportAchievementProgress=" + id + " " + current + " " + target);
            var achievementMetadatas = PlayGameServices.getAllAchievementMetadata();
            // If no cached metadata matches the id, nothing is sent; an unknown id or data not yet
            // loaded is silently ignored.
            var achievementMetadata = achievementMetadatas.FirstOrDefault(t => t.achievementId == id);
            if (achievementMetadata != null)
            {
                ScLogger.D("ReportGettingAchievement type=" + achievementMetadata.type + " isFinished=" + isFinished);
                if (isFinished)
                {
                    // Normal achievements are all-or-nothing, so a finished report unlocks them
                    // directly.
                    if (achievementMetadata.type == (int)GPGAchievementType.Normal)
                    {
                        PlayGameServices.unlockAchievement(id, true);
                    }
                    else if (achievementMetadata.type == (int)GPGAchievementType.Incremental)
                    {
                        ScLogger.D("achievement.completedSteps=" + achievementMetadata.completedSteps + " " + achievementMetadata.numberOfSteps);
                        // Incremental achievements are completed by adding the remaining steps.
                        // For example, 10 total steps with 7 completed gives an increment of 3.
                        PlayGameServices.incrementAchievement(id, achievementMetadata.numberOfSteps - achievementMetadata.completedSteps);
                    }
                }
                else
                {
                    // Unfinished normal achievements have no partial progress, so only incremental
                    // ones are reported here.
                    if (achievementMetadata.type == (int)GPGAchievementType.Incremental)
                    {
                        // The increment is the server's current value minus the steps already
                        // recorded. For example, current 6 with 4 completed sends 2, which brings
                        // the platform count to 6.
                        PlayGameServices.incrementAchievement(id, (current - achievementMetadata.completedSteps));
                    }
                }
            }
        }

        public override bool IsAuthenticated
        {
            get { return PlayGameServices.isSignedIn(); }
        }

        /// <summary>
        /// False here makes AchievementCall skip its in-game reward popup while this handler is
        /// active.
        /// </summary>
        public override bool NeedToShowPopupOnRewards
        {
            get { return false; }
        }
    }
}
