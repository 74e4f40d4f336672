/*
 * Handles a single-achievement server update, the one-entry counterpart of the list response. Init
 * reads the uid, finished flag, current and target values, and platform aliases into fields.
 * Perfom reports them through MobileAchievementsManager with the alias for the active platform.
 * Unlike the list handler, it checks no rc and passes the finished flag as received instead of
 * recomputing it from the values.
 */
using Assets.Scripts.Game.Data;

namespace Assets.Scripts.Achievements
{
	public class UpdateMobileAchievement : BaseResponse
	{
		/// <summary>
		/// The id fields start empty, so an alias key absent from a present aliases object leaves
		/// that platform with an empty id.
		/// </summary>
		private string _achievementId = string.Empty;
		private bool _achievementFinishedFlag;
		private int _currentValue;
		private int _targetValue;
		private string _steamId = string.Empty;
		private string _googleId = string.Empty;
		private string _appleId = string.Empty;

		public UpdateMobileAchievement () { }

        public override Game.Interfaces.IResponse Init (JSONObject json)
		{
			json.GetField( ref _type, TYPE_KEY_TYPE, delegate(string s) {_type = null;});
			json.GetField(ref _achievementId, "uid", delegate(string s) {_achievementId = string.Empty;});
			json.GetField(ref _achievementFinishedFlag, TYPE_KEY_MOBILE_ACHIEVEMENTS_IS_FINISHED, delegate(string s) {_achievementFinishedFlag = false;});
			json.GetField(ref _currentValue, "current", delegate(string s) {_currentValue = 0;});
			json.GetField(ref _targetValue, "target", delegate(string s) {_targetValue = 0;});
			var aliases = json[TYPE_KEY_MOBILE_ACHIEVEMENTS_ALIASES_VALUE];
			if (aliases != null) {
				aliases.GetField(ref _steamId, TYPE_KEY_MOBILE_ACHIEVEMENTS_ALIASES_STEAM_VALUE, delegate(string s) {_steamId = string.Empty;});
				aliases.GetField(ref _googleId, TYPE_KEY_MOBILE_ACHIEVEMENTS_ALIASES_GOOGLE_VALUE, delegate(string s) {_googleId = string.Empty;});
				aliases.GetField(ref _appleId, TYPE_KEY_MOBILE_ACHIEVEMENTS_ALIASES_APPLE_VALUE, delegate(string s) {_appleId = string.Empty;});
			}
			else {
				_steamId = _achievementId;
				_googleId = _achievementId;
				_appleId = _achievementId;
			}
			return this;
		}

		public override Game.Interfaces.IResponse CreateInstance ()
		{
			return new UpdateMobileAchievement();
		}

		public override void Perfom ()
		{
			// An update without a uid is ignored.
			if (!string.IsNullOrEmpty(_achievementId))
			{
				// Current and target are forwarded even when the flag says finished; the handler
				// decides which of them it uses.
				MobileAchievementsManager.ReportAchievementProgress(GetAchievementId(MobileAchievementsManager.AchievementAliasIdType), _currentValue, _targetValue, _achievementFinishedFlag);
			}
		}

		private string GetAchievementId (AchievementAliasIdType achievementAliasIdType)
		{
			switch (achievementAliasIdType)
			{
			case AchievementAliasIdType.Steam:
				return _steamId;
			case AchievementAliasIdType.Google:
				return _googleId;
			case AchievementAliasIdType.Apple:
				return _appleId;
			// Editor gives an empty id, and unlisted alias types use the uid.
			case AchievementAliasIdType.Editor: 
				return string.Empty;
			default:
				return _achievementId;
			}
		}
	}
}
