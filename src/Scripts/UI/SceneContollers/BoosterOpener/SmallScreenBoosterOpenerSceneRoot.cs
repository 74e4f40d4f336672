/*
 * Small-screen variant of the booster opener root that routes the info button to the rarity tip
 * popup command and turns off the base question-mark behavior for rarities.
 */
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Core.ButtonCommands;
using Assets.Scripts.UI.Core.UiInfluence;
using UnityEngine;


namespace Assets.Scripts.UI.SceneContollers.BoosterOpener
{
    public class SmallScreenBoosterOpenerSceneRoot : BoosterOpenerSceneRoot
    {
        [SerializeField]
        private SmallScreenBoosterOpenerSceneUi _ui;

        protected override void OnConstruct()
        {
            base.OnConstruct();

            UserActionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(_ui.InfoButton),
                ButtonCommandTypes.OpenRarityTipPopup);
        }

        protected override bool IsQuestionMarkOpensRaritiesPopup()
        {
            return false;
        }
    }
}
