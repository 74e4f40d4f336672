namespace Assets.Scripts.Game.GameManagerUnits
{
	/// <summary>
	/// A part of the game manager that is bound to it once and then updated every frame while
	/// the match is connected.
	/// </summary>
	public interface IGameManagerUnit
	{
		IGameManagerUnit Init(GameManager manager);

		void UpdateUnit();
	}
}
