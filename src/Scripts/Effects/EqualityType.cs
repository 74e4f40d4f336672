namespace Assets.Scripts.Effects
{
	/// <summary>
	/// How a Condition compares its number with an effect's numeric parameter.
	/// </summary>
	public enum EqualityType
	{
		Equals,
		Less,
		LessOrEquals,
		More,
		MoreOrEquals
	}
}
