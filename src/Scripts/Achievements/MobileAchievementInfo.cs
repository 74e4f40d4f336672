/*
 * Read-only record of one achievement: server uid, progress values, finished state and the ids for
 * the Steam, Google and Apple platforms. One public constructor takes an explicit finished flag
 * and leaves current and target at 0. The other derives the finished state from the progress
 * values.
 */
namespace Assets.Scripts.Achievements
{
    public class MobileAchievementInfo
    {
        /// <summary>
        /// Shared by both public constructors to set the uid and the three platform ids.
        /// </summary>
        private MobileAchievementInfo(string id, string steamId, string googleId, string appleId)
        {
            Id = id;
			SteamId = steamId;
			GoogleId = googleId;
			AppleId = appleId;
        }

        public MobileAchievementInfo(string id, bool finished, string steamId, string googleId, string appleId): this(id, steamId, googleId, appleId)
        {
            IsFinished = finished;
        }

        public MobileAchievementInfo(string id, int current, int target, string steamId, string googleId, string appleId): this(id, steamId, googleId, appleId)
        {
            CurrentValue = current;
            TargetValue = target;
			// Reaching or passing the target counts as finished. For example, 3 of 3 is finished,
			// and so is 0 of 0.
			IsFinished = CurrentValue >= TargetValue;
        }

        public string Id { get; private set; }
        public int CurrentValue { get; private set; }
        public int TargetValue { get; private set; }
        public bool IsFinished { get; private set; }
		public string SteamId { get; private set; }
		public string GoogleId { get; private set; }
		public string AppleId { get; private set; }
    }
}
