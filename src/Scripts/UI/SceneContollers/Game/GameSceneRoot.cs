using Assets.Scripts.Game;
using Assets.Scripts.UI.Core.ButtonCommands;
using Assets.Scripts.UI.Core.UiInfluence;
using Assets.Scripts.UI.SceneContollers.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.SceneContollers.Game
{
	/// <summary>
	/// Root of the game scene: hands the game manager the scene's binder and stackable element, and
	/// opens the options (with surrender) from the options button.
	/// </summary>
	public class GameSceneRoot : BaseSceneRoot
	{
		[SerializeField]
		private GameManager _gameManager;

		[SerializeField]
		private Button _optionsButton;

		protected override void OnConstruct()
		{
			_gameManager.Init(UserActionsBinder, StackableUiElement);
		}

		protected override void RegisterKeyActions()
		{
		}

		protected override void RegisterUiInfluences()
		{
			UserActionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(_optionsButton), ButtonCommandTypes.OpenOptionsPopup);
		}

		protected override void OnDestruct()
		{
		}

		protected override void OnUpdate()
		{
		}
	}
}
