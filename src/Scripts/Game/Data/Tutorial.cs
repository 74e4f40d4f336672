/*
 * Tutorial state record. Init reads whether a tutorial is opened and completed, plus its id, with
 * defaults of false, false and an empty id. Perfom does nothing, so the object is only used
 * through its settable properties.
 */
using Assets.Scripts.Game.Interfaces;

// ReSharper disable once CheckNamespace
namespace Assets.Scripts.Game.Data
{
	public class Tutorial : BaseResponse
	{
		private bool _completed;
		private bool _opened;
		private string _tutorialId;

		public bool Completed
		{
            get { return _completed; }
            set { _completed = value; }
		}

		public bool Opened
		{
            get { return _opened; }
            set { _opened = value; }
		}

		public string TutorialId
		{
            get { return _tutorialId; }
            set { _tutorialId = value; }
		}

		/// <summary>
		/// The id starts empty instead of null, matching the Init default.
		/// </summary>
		public Tutorial() { _tutorialId = string.Empty; }

		public override IResponse Init(JSONObject json)
		{
			json.GetField(ref _opened, TYPE_KEY_OPENED, s => _opened = false);
			json.GetField(ref _completed, TYPE_KEY_COMPLETED, s => _completed = false);
			json.GetField(ref _tutorialId, TYPE_KEY_TUTORIAL_ID, s => _tutorialId = string.Empty);
			json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);

			return this;
		}

		public override IResponse CreateInstance()
		{
			return new Tutorial();
		}

		public override void Perfom()
		{
		}
	}
}
