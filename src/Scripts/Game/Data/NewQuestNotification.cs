/*
 * Parses an optional quest from a server notification. When performed with _rc equal to 0, it adds
 * the quest to the AllQuests object registered under "out.dailyquests". That addition can queue
 * popups, and the player then gets a "received" message. Nothing is done if no quest field was
 * present.
 */
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data.DailyQuests;
using Assets.Scripts.Localization;

namespace Assets.Scripts.Game.Data
{
	public class NewQuestNotification : BaseResponse
	{
		private int _rc;
		private Quest _quest;

		public NewQuestNotification()
		{}

		public override IResponse Init(JSONObject json)
		{
			json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);

			// Reset first, so that a reused instance without a quest field does not add the
			// previous quest.
			_quest = null;
			if (json.HasField(TYPE_KEY_QUEST))
			{
				_quest = new Quest().Init(json[TYPE_KEY_QUEST]) as Quest;
			}

			return this;
		}

		public override IResponse CreateInstance()
		{
			return new NewQuestNotification();
		}

		public override void Perfom()
		{
			if (_rc == 0)
			{
				if (_quest != null)
				{
					var allQuests = GlobalManager.Instance.Requests["out.dailyquests"] as AllQuests;
					allQuests.AddQuest(_quest);
					InstantNotificationMessageCenter.Instance.AddNotification
						(LocalizationHelper.GetString("quest_", CaseTranslator.Case.MakeFirstLetterUpper) + " [" + _quest.Description + "] " + LocalizationHelper.GetString("_received", CaseTranslator.Case.AsIs));
				}
			}
		}
	}
}
