/*
 * Holds one quest read from server JSON: progress toward a target, a reward, identifiers, a daily
 * flag, a preparation string and a show flag. AllQuests compares Progress with Target to decide
 * when a quest is complete.
 */
using Assets.Scripts.Game.Interfaces;
namespace Assets.Scripts.Game.Data
{
	public class Quest : BaseResponse
	{
		private int _progress;
		private int _target;
		private int _reward;
		private string _uid;
		private string _uniquestringid;
		private ParametrizedString _descriptionString;
		private bool _isDailyQuest;
		private string _preparation;
		private bool _needToBeShown;

		public Quest()
		{}

		public int Progress
		{
			get { return _progress; }
			set
			{
				_progress = value;
			}
		}

		public int Target
		{
			get { return _target; }
			set
			{
				_target = value;
			}
		}

		public string Uid
		{
			get { return _uid; }
			set
			{
				_uid = value;
			}
		}

		public string Uniquestringid
		{
			get { return _uniquestringid; }
			set
			{
				_uniquestringid = value;
			}
		}

		/// <summary>
		/// Uses the description built in Init, so both description getters must be read only after
		/// Init.
		/// </summary>
		public string EnDescription
		{
			get
			{
				return _descriptionString.StringForLocale("en");
			}
		}

		public string Description
		{
			get
			{
				return _descriptionString.BuiltString;
			}
		}

		public int Reward
		{
			get { return _reward; }
			set
			{
				_reward = value;
			}
		}

		public bool IsDailyQuest
		{
			get
			{
				return _isDailyQuest;
			}
		}

		public string Preparation
		{
			get
			{
				return _preparation;
			}
		}

		public bool NeedToBeShown
		{
			get
			{
				return _needToBeShown;
			}
		}

		public override IResponse Init(JSONObject json)
		{
			json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);
			json.GetField(ref _uid, "uid", s => _uid = null);
			json.GetField(ref _uniquestringid, "uniquestringid", s => _uniquestringid = null);
			// The description is built from two JSON parts, the description text and its params.
			_descriptionString = new ParametrizedString(json[TYPE_KEY_DESCRIPTION], json[TYPE_KEY_PARAMS], false);
			// Missing numeric fields become 0, missing flags become false, preparation becomes
			// empty and missing ids become null. A quest with no target data therefore has Target
			// 0 and counts as complete at once.
			json.GetField(ref _reward, TYPE_KEY_QUEST_REWARD, s => _reward = 0);
			json.GetField(ref _target, "target", s => _target = 0);
			json.GetField(ref _progress, TYPE_KEY_QUEST_PROGRESS, s => _progress = 0);
			json.GetField(ref _isDailyQuest, TYPE_KEY_IS_DAILY_QUEST, s => _isDailyQuest = false);
			json.GetField(ref _preparation, TYPE_KEY_QUEST_PREPARATION, s => _preparation = string.Empty);
			json.GetField(ref _needToBeShown, TYPE_KEY_QUEST_NEED_TO_SHOW, s => _needToBeShown = false);
			return this;
		}

		public override IResponse CreateInstance()
		{
			return new Quest();
		}

		public override void Perfom()
		{}
	}
}
