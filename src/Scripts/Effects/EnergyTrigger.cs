namespace Assets.Scripts.Effects
{
	/// <summary>
	/// Part of an energy effect that receives who changed how much energy of whom.
	/// </summary>
	public class EnergyTrigger : BaseEntityInfo
	{
		public const string TAG = "energy_trigger";

		public class EnergyTriggerParams
		{
			public int Amount { get; set; }
			public string AnimId { get; set; }
			public string InitiatorId { get; set; }
			public string TargetId { get; set; }
		}

		private EnergyTriggerParams _params;

		public EnergyTriggerParams Params
		{
			get { return _params; }
		}

		public override string Tag
		{
			get { return TAG; }
		}

		public override void InitWithParam(EffectParamContainer param)
		{
			_params = param.AsObject as EnergyTriggerParams;
		}
	}
}
