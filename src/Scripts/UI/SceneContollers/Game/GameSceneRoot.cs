using Assets.Scripts.Game;
using Assets.Scripts.UI.SceneContollers.Core;
using UnityEngine;

namespace Assets.Scripts.UI.SceneContollers.Game
{
	/// <summary>
	/// Root of the game scene: hands the game manager the scene's binder and stackable element.
	/// </summary>
	public class GameSceneRoot : BaseSceneRoot
	{
		[SerializeField]
		private GameManager _gameManager;

		protected override void OnConstruct()
		{
			_gameManager.Init(UserActionsBinder, StackableUiElement);
		}

		protected override void RegisterKeyActions()
		{
		}

		protected override void RegisterUiInfluences()
		{
		}

		protected override void OnDestruct()
		{
		}

		protected override void OnUpdate()
		{
		}
	}
}
