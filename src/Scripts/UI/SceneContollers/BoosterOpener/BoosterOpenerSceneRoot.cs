using Assets.Scripts.Engine.InputHandlers;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Core.ButtonCommands;
using Assets.Scripts.UI.Core.UiInfluence;
using Assets.Scripts.UI.SceneContollers.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.SceneContollers.BoosterOpener
{
    /// <summary>
    /// Root of the booster opener scene: wires the pack table to the shared commands and binds the
    /// exit, claim and rarity-tip buttons and the Escape key.
    /// </summary>
    public class BoosterOpenerSceneRoot : BaseSceneRoot
    {
        [SerializeField, Header("Booster opener UI")]
        protected PackSceneController _packSceneController;

        [SerializeField]
        protected Button _exitButton;

        [SerializeField]
        protected Button _claimButton;

        [SerializeField]
        protected Button _questionMarkButton;

        protected override void OnConstruct()
        {
            _packSceneController.Init(EventsManager, CommandsStorage);
        }

        protected override void RegisterKeyActions()
        {
            UserActionsBinder.OverrideKeyListener(KeyCode.Escape, ActionTypes.Down, ButtonCommandTypes.ExitBoostersScene);
        }

        protected override void RegisterUiInfluences()
        {
            UserActionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(_exitButton), ButtonCommandTypes.ExitBoostersScene);
            UserActionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(_claimButton), ButtonCommandTypes.ClaimBoster);
            if (IsQuestionMarkOpensRaritiesPopup())
            {
                UserActionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(_questionMarkButton), ButtonCommandTypes.OpenRarityTipPopup);
            }
        }

        /// <summary>
        /// Whether the question mark button opens the rarity tips; a layout with its own info button
        /// turns this off.
        /// </summary>
        protected virtual bool IsQuestionMarkOpensRaritiesPopup()
        {
            return true;
        }

        protected override void OnDestruct()
        {
        }

        protected override void OnUpdate()
        {
        }
    }
}
