/*
 * Static entry point that routes achievement calls to one backend handler chosen in the static
 * constructor. Response handlers read AchievementAliasIdType to decide which platform id to send,
 * and the calls then go to the same handler. The handler and the alias type must therefore
 * describe the same platform.
 */
using UnityEngine;

namespace Assets.Scripts.Achievements
{
    public static class MobileAchievementsManager
    {
        static MobileAchievementsManager()
        {
            // The Google Play handler is paired with Google aliases; changing one without the
            // other would send ids the backend cannot match.
            _handler = new GoogleplayMobileAchievementsHandler();
			_achievementAliasIdType = AchievementAliasIdType.Google;
        }

		public static AchievementAliasIdType AchievementAliasIdType
		{
			get { return _achievementAliasIdType; }
		}

        public static void ReportAchievementProgress(string id, int currentValue, int targetValue, bool isFinished)
        {
            _handler.ReportAchievementProgress(id, currentValue, targetValue, isFinished);
        }

        public static void ShowAchievements()
        {
            _handler.ShowAchievements();
        }

        public static bool IsAuthenticated()
        {
            return _handler.IsAuthenticated;
        }

        public static bool NeedToShowPopupOnRewards
        {
            get { return _handler.NeedToShowPopupOnRewards; }
        }

        private static AbstractMobileAchievementsHandler _handler;
		private static AchievementAliasIdType _achievementAliasIdType;
    }
}
