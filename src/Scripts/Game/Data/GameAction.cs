using Assets.Scripts.Engine;

namespace Assets.Scripts.Game.Data
{
	/// <summary>
	/// This is in fact base class for most of the game events like HealAction.
	/// 
	/// </summary>
	public abstract class GameAction : BaseResponse
	{
		/// <summary>
		/// Labels an index as the local player or the opponent, for descriptions.
		/// </summary>
		protected string GetPlayerDescription(int index)
		{
			return index == GameManager.Instance.PlayerIndex ? "player" : "opponent";
		}
	}
}
