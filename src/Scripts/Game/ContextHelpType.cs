namespace Assets.Scripts.Game
{
	/// <summary>
	/// How a context hint is shown: as the commander's speech, as an overlay message, or as a
	/// visual effect only.
	/// </summary>
	public enum ContextHelpType
	{
		SimplePhrase,
		AssistantPhrase,
		HeroPhrase,
		VisualEffect
	}
}
