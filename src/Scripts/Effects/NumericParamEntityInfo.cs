namespace Assets.Scripts.Effects
{
	/// <summary>
	/// Holds the number an effect was created with, such as the damage dealt, for conditions and
	/// clone spawners to read.
	/// </summary>
	public class NumericParamEntityInfo : BaseEntityInfo
	{
		public const string TAG = "numeric_param";

		public int ParamValue;

		public override string Tag
		{
			get { return TAG; }
		}

		public override void InitWithParam(EffectParamContainer param)
		{
			if (param.AsObject is int)
			{
				ParamValue = (int)param.AsObject;
			}
		}
	}
}
