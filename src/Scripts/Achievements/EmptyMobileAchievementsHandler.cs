/*
 * No-op achievements backend: reports and display calls do nothing, the player is never signed in,
 * and reward popups are always requested.
 */
namespace Assets.Scripts.Achievements
{
    public class EmptyMobileAchievementsHandler : AbstractMobileAchievementsHandler
    {
        public override void ShowAchievements() { }

        public override void ReportAchievementProgress(string id, int current, int target, bool isFinished) { }
		
		public override bool IsAuthenticated
		{
			get { return false; }
		}

        public override bool NeedToShowPopupOnRewards
        {
            get { return true; }
        }
    }
}
