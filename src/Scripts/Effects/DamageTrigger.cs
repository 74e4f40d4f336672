namespace Assets.Scripts.Effects
{
	/// <summary>
	/// Part of a damage effect that receives who dealt how much damage to whom.
	/// </summary>
	public class DamageTrigger : BaseEntityInfo
	{
		public const string TAG = "damage_trigger";

		public class DamageTriggerParams
		{
			public int Amount { get; set; }
			public string AnimId { get; set; }
			public string InitiatorId { get; set; }
			public string TargetId { get; set; }
		}

		private DamageTriggerParams _params;

		public DamageTriggerParams Params
		{
			get { return _params; }
		}

		public override string Tag
		{
			get { return TAG; }
		}

		public override void InitWithParam(EffectParamContainer param)
		{
			_params = param.AsObject as DamageTriggerParams;
		}
	}
}
