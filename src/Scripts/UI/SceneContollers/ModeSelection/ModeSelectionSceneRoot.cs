using Assets.Scripts.Engine.InputHandlers;
using Assets.Scripts.UI.Core.ButtonCommands;
using Assets.Scripts.UI.Core.UiInfluence;
using Assets.Scripts.UI.SceneContollers.Common;
using UnityEngine;

namespace Assets.Scripts.UI.SceneContollers.ModeSelection
{
	/// <summary>
	/// Root of the mode selection scene: the deck to play is chosen in the deck scroll, then a mode's
	/// play button (or the play button of the mode chosen before, or of a duel) starts the search.
	/// </summary>
	public class ModeSelectionSceneRoot : MenuSceneRoot
	{
		[SerializeField, Header("Mode Selection UI")]
		private ModeSelectionUi _uiOnScene;

		protected override void OnConstruct()
		{
			base.OnConstruct();
			_uiOnScene.DecksScroll.Init(UserActionsBinder);
			_uiOnScene.CommonDeckRelatedUi.Init(UserActionsBinder, _uiOnScene.SelectedDeckRelatedUi, _uiOnScene.DecksScroll);
			new SelectedDeckOptionsController(UserActionsBinder, _uiOnScene.SelectedDeckRelatedUi);
		}

		protected override void RegisterUiInfluences()
		{
			base.RegisterUiInfluences();
			UserActionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(_uiOnScene.CasualButton), ButtonCommandTypes.PlayCasualGame);
			UserActionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(_uiOnScene.PracticeButton), ButtonCommandTypes.PlayPracticeGame);
			UserActionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(_uiOnScene.RankedButton), ButtonCommandTypes.PlayRankedGame);
			UserActionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(_uiOnScene.CommonDeckRelatedUi.PlayButton2), ButtonCommandTypes.PlaySelectedGame);
			UserActionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(_uiOnScene.BackButton), ButtonCommandTypes.ExitFromModeSelectionScreen);
		}

		protected override void RegisterKeyActions()
		{
			base.RegisterKeyActions();
			UserActionsBinder.OverrideKeyListener(KeyCode.Escape, ActionTypes.Down, ButtonCommandTypes.ExitFromModeSelectionScreen);
		}
	}
}
