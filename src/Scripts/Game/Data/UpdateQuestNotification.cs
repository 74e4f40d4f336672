/*
 * Parses an optional quest from an update notification and swaps it into the "out.dailyquests"
 * AllQuests list by Uid. It shows the new progress, then runs a completion sweep so that an update
 * reaching the target finishes the quest right away.
 */
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data.DailyQuests;
using Assets.Scripts.Localization;

namespace Assets.Scripts.Game.Data
{
	public class UpdateQuestNotification : BaseResponse
	{
		private int _rc;
		private Quest _quest;

		public UpdateQuestNotification()
		{}

		public override IResponse Init(JSONObject json)
		{
			json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);

			_quest = null;
			if (json.HasField(TYPE_KEY_QUEST))
			{
				_quest = new Quest().Init(json[TYPE_KEY_QUEST]) as Quest;
			}

			return this;
		}

		public override IResponse CreateInstance()
		{
			return new UpdateQuestNotification();
		}

		public override void Perfom()
		{
			if (_rc == 0 && _quest != null)
			{
				var allQuests = GlobalManager.Instance.Requests["out.dailyquests"] as AllQuests;
				allQuests.UpdateQuest(_quest);
				InstantNotificationMessageCenter.Instance.AddNotification
					(LocalizationHelper.GetString("quest_", CaseTranslator.Case.MakeFirstLetterUpper) + " [" + _quest.Description + "] " + LocalizationHelper.GetString("_updated", CaseTranslator.Case.AsIs) + ": " + "(" + _quest.Progress + "/" + _quest.Target + ")");

				// For example, an update to 5 of 5 shows "(5/5)", and this sweep then moves the
				// quest into the finished list.
				allQuests.Perfom();
			}
		}
	}
}
