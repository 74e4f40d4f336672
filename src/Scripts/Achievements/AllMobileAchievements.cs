/*
 * Parses a server response holding a list of achievements into MobileAchievementInfo entries. Each
 * entry has a uid, a finished flag, current and target values, and an optional aliases object with
 * per-platform ids. Perfom then forwards every entry with a non-empty uid to
 * MobileAchievementsManager. It sends the alias that matches the manager's alias type, so which
 * platform id is reported depends on the static manager's setup.
 */
using Assets.Scripts.Game.Data;

namespace Assets.Scripts.Achievements
{
	public class AllMobileAchievements : BaseResponse
	{
		private int _rc;
		private MobileAchievementInfo[] _achievements;

		public AllMobileAchievements () { }


        public override Game.Interfaces.IResponse Init (JSONObject json)
        {
			// When a field is absent, the fallback delegate resets the value, so a missing rc
			// counts as success (0).
			json.GetField(ref _rc, "rc", delegate(string s) {_rc = 0;});
			json.GetField(ref _type, TYPE_KEY_TYPE, delegate(string s) {_type = null;});
			var list = json["list"];
			if (list != null && list.IsArray) {
				_achievements = new MobileAchievementInfo[list.Count];
				for (int i = 0; i < list.Count; i++)
				{
					string uid = string.Empty;
					bool isFinished = false;
					int currentValue = 0;
					int targetValue = 0;
					string steamId = string.Empty;
					string googleId = string.Empty;
					string appleId = string.Empty;
					
					list[i].GetField(ref uid, "uid", delegate(string s) {uid = string.Empty;});
					list[i].GetField(ref isFinished, TYPE_KEY_MOBILE_ACHIEVEMENTS_IS_FINISHED, delegate(string s) {isFinished = false;});
					list[i].GetField(ref currentValue, "current", delegate(string s) {currentValue = 0;});
					list[i].GetField(ref targetValue, "target", delegate(string s) {targetValue = 0;});
					// Without an aliases object, every platform id falls back to the uid, so the
					// server uid itself is sent to the platform.
					var aliases = list[i][TYPE_KEY_MOBILE_ACHIEVEMENTS_ALIASES_VALUE];
					if (aliases != null) {
						aliases.GetField(ref steamId, TYPE_KEY_MOBILE_ACHIEVEMENTS_ALIASES_STEAM_VALUE, delegate(string s) {steamId = string.Empty;});
						aliases.GetField(ref googleId, TYPE_KEY_MOBILE_ACHIEVEMENTS_ALIASES_GOOGLE_VALUE, delegate(string s) {googleId = string.Empty;});
						aliases.GetField(ref appleId, TYPE_KEY_MOBILE_ACHIEVEMENTS_ALIASES_APPLE_VALUE, delegate(string s) {appleId = string.Empty;});
					}
					else {
						steamId = uid;
						googleId = uid;
						appleId = uid;
					}
					// Finished entries use the constructor that leaves current and target at 0.
					// Unfinished ones recompute IsFinished from the values, so current 5 with
					// target 5 and a false flag still ends up finished.
					if (isFinished)
					{
						_achievements[i] = new MobileAchievementInfo(uid, isFinished, steamId, googleId, appleId);
					}
					else
					{
						_achievements[i] = new MobileAchievementInfo(uid, currentValue, targetValue, steamId, googleId, appleId);
					}
				}
			}
			return this;
		}

		public override Game.Interfaces.IResponse CreateInstance ()
		{
			return new AllMobileAchievements();
		}

		public override void Perfom ()
		{
			// A nonzero rc means the server reported a failure, and nothing is sent to the
			// platform.
			if (_rc != 0)
			{
				return;
			}
			foreach (var achievement in _achievements) 
			{
				// Only the uid is checked here; the platform alias chosen below may still be
				// empty.
				if (!string.IsNullOrEmpty(achievement.Id))
				{
					MobileAchievementsManager.ReportAchievementProgress(GetAchievementId(achievement, MobileAchievementsManager.AchievementAliasIdType), 
					                                                    achievement.CurrentValue, achievement.TargetValue, achievement.IsFinished);
				}
			}
		}

		/// <summary>
		/// Editor yields an empty id, and any alias type not listed falls back to the server uid.
		/// </summary>
		private string GetAchievementId (MobileAchievementInfo achievement, AchievementAliasIdType achievementAliasIdType)
		{
			switch (achievementAliasIdType)
			{
			case AchievementAliasIdType.Steam:
				return achievement.SteamId;
			case AchievementAliasIdType.Google:
				return achievement.GoogleId;
			case AchievementAliasIdType.Apple:
				return achievement.AppleId;
			case AchievementAliasIdType.Editor: 
				return string.Empty;
			default:
				return achievement.Id;
			}
		}
	}
}
