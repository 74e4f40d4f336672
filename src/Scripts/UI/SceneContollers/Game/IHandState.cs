namespace Assets.Scripts.UI.SceneContollers.Game
{
	/// <summary>
	/// Folded (false) or unfolded (true) hand on small screens.
	/// </summary>
	public interface IHandState
	{
		bool State { set; }
	}
}
