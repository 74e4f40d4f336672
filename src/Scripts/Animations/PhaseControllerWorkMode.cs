namespace Assets.Scripts.Animations
{
	/// <summary>
	/// How a PhaseTimeController runs; Once goes through its duration one time and stops.
	/// </summary>
	public enum PhaseControllerWorkMode
	{
		Once
	}
}
