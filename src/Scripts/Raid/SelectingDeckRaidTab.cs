/*
 * The raid tab shown while the player picks a deck. Init binds the retreat button to the
 * RetreatInRaid command after the base setup. Each time the tab is selected, it passes the
 * RaidManager's current cards to the raid scene controller.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Core.ButtonCommands;
using Assets.Scripts.UI.Core.UiInfluence;
using Assets.Scripts.UI.SceneContollers.Raid;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Raid {
    public class SelectingDeckRaidTab : BaseRaidTab {
        [SerializeField]
        private Button _retreatButton;

        public SelectingDeckRaidTab()
        {
        }

        public override void Init(IUserActionsBinder userActionsBinder) {
            base.Init(userActionsBinder);
            userActionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(_retreatButton), ButtonCommandTypes.RetreatInRaid);
        }

        protected override void OnTabSelected() {
            base.OnTabSelected();
            NoSingleton<RaidSceneController>.Instance.CardsChanged(SimpleSingleton<RaidManager>.Instance.Cards);
        }
    }
}
