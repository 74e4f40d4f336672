/*
 * Carries a firepower change for one target, with a count read under the count key; Perfom gives
 * the action to the game manager's firepower handler.
 */
using UnityEngine;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
	public class FirepowerAction : GameAction
	{
        public string Target
        {
	        get { return _target; }
	        set { _target = value; }
        }
        private string _target;

		private int _count;
		
		public override IResponse Init(JSONObject json)
		{
			base.Init(json);

            // The target is read by the literal key "target", and a missing key leaves it null.
            json.GetField(ref _target, "target", s => _target = null);
            json.GetField(ref _count, TYPE_KEY_COUNT, s => _count = 0);
			json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);
			return this;
		}

		public override IResponse CreateInstance()
		{
			return new FirepowerAction();
		}

		/// <summary>
		/// Perfoming root game action for firepower.
		/// </summary>
		public override void Perfom()
		{
			GameManager.Instance.OnFirepower(this);
		}

		public override string GetDescription()
		{
			return "firepower modification";
		}
	}
}
