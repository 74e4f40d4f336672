/*
 * Message describing an enemy card's activity. Its source and target ids are read from JSON and
 * forwarded to the arrow controller on GameManager.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;

// ReSharper disable once CheckNamespace
namespace Assets.Scripts.Game.Data
{
	public class TacticActivity : BaseResponse
	{
		public TacticActivity() {}

		public override Game.Interfaces.IResponse Init(JSONObject json)
		{
			// Source defaults to 0 and target to null when the fields are absent.
			json.GetField(ref _from, TYPE_KEY_TARGET_FROM, s => _from = 0);
			json.GetField(ref _to, TYPE_KEY_TARGET_TO, s => _to = null);
			json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);

			return this;
		}

		public override Game.Interfaces.IResponse CreateInstance()
		{
			return new TacticActivity();
		}

		/// <summary>
		/// Builds a local unitactivity instance with source -1 and no target, without reading any
		/// JSON.
		/// </summary>
		public static TacticActivity CreateEmpty()
		{
			TacticActivity tacticActivity = new TacticActivity
			{
				_type = "unitactivity",
				_from = -1,
				_to = null
			};
			return tacticActivity;
		}

		public override void Perfom()
		{
			NoSingleton<GameManager>.Instance.GameArrowController.OnEnemyCardActivity(_from, _to);
		}

		private int _from;
		private string _to;
	}
}
