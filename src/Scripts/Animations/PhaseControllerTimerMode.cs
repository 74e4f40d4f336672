namespace Assets.Scripts.Animations
{
	/// <summary>
	/// Clock a PhaseTimeController runs on; ScaledTime follows Time.timeScale.
	/// </summary>
	public enum PhaseControllerTimerMode
	{
		ScaledTime
	}
}
