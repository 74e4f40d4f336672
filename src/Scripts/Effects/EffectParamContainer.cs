namespace Assets.Scripts.Effects
{
	/// <summary>
	/// One parameter handed to an effect's entity component: a game object, a number or a
	/// trigger's parameter set.
	/// </summary>
	public class EffectParamContainer
	{
		private readonly object _value;

		public EffectParamContainer(object value)
		{
			_value = value;
		}

		public object AsObject
		{
			get { return _value; }
		}
	}
}
