/*
 * Describes an energy change for a target, carrying the amount, target, initiator and uid. Init
 * picks an animation id by screen size and then reads the fields; Perfom passes the action to the
 * game manager's energy handler, and GetTime sets how long it lasts.
 */
using UnityEngine;
using Assets.Scripts.Engine;

namespace Assets.Scripts.Game.Data
{
	public class EnergyAction : GameAction
	{
		private int _energy;
		public int Energy
		{
			get { return _energy; }
		}
		public bool DoAnimation
		{
			get;
			set;
		}
		
		public string Target
		{
            get { return _target; }
		}
        private string _target;

        public string Uid
        {
            get { return _uid; }
        }
        private string _uid;
        
		public string Initiator
		{
			get { return _initiator; }
		}
		private string _initiator;
		

        public EnergyAction()
        {
            // Animation is on by default, so GetTime returns a nonzero time unless a caller turns
            // it off.
            DoAnimation = true;
        }

		public override Assets.Scripts.Game.Interfaces.IResponse Init(JSONObject json)
		{
			base.Init(json);
			
			if(Versions.IsSmallScreen)
			{
				AnimId = "energy_damage_smallscreen";
			}
			else
			{
				AnimId = "energy_damage_bigscreen";
			}
							
            json.GetField(ref _energy, TYPE_KEY_ENERGY, s => _energy = 0);
            json.GetField(ref _target, TYPE_KEY_TARGET_TO, s => _target = null);
			json.GetField(ref _initiator, TYPE_KEY_TARGET_FROM, s => _initiator = null);
			json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);

			return this;
		}

			
		public override Assets.Scripts.Game.Interfaces.IResponse CreateInstance()
		{
			return new EnergyAction();
		}
		
		
		/// <summary>
		/// Perfoming root game action for Energy.
		/// </summary>
		public override void Perfom()
		{
			GameManager.Instance.OnEnergy(this);
		}

		public override float GetTime()
		{
            // With animation on and a time scaler of 2 this gives 0.2; with animation off the
            // action takes no time.
            return DoAnimation ? 0.1f * GameManager.Instance.TimeScaler : 0;
		}
		
		public override string GetDescription()
		{
			return _energy + " energy gained " + _target;
		}
	}
}
