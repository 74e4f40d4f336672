/*
 * Home scene variant for small screens: it runs the full home setup and then adds the mobile UI.
 * After base construction it initialises the animations with the user state and daily quests, and
 * gives the popups group the command storage. It binds the Play button and Return key again to the
 * mode-selection popup, passing the popups group as the command argument, and binds the missions
 * and booster buttons.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.InputHandlers;
using Assets.Scripts.Events;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Data.DailyQuests;
using Assets.Scripts.UI.Core.ButtonCommands;
using Assets.Scripts.UI.Core.UiInfluence;
using UnityEngine;

namespace Assets.Scripts.UI.SceneContollers.Home
{
    public class SmallScreenHomeSceneRoot : HomeSceneRoot
    {
        #region Parameters

        /// <summary>
        /// Holds the mobile-only references, used alongside the inherited _uiOnScene.
        /// </summary>
        [SerializeField]
        [Header("Mobile Ui")]
        private SmallScreenHomeSceneUi _smallScreenUi;

        #endregion

        protected override void OnConstruct()
        {
            base.OnConstruct();

            // These lookups use `as`, so a value of another type comes through as null instead of
            // throwing. They also happen after base.OnConstruct, so UserActionsBinder and
            // StackableUiElement already exist.
            _smallScreenUi.HomeSceneAnimations.Init(
                UserActionsBinder, 
                StackableUiElement, 
                GlobalManager.Instance.Requests["userstate"] as UserState,
                GlobalManager.Instance.Requests["out.dailyquests"] as AllQuests
                );

            _smallScreenUi.HomeScenePopupsGroup.Init(CommandsStorage);
        }

        protected override void RegisterUiInfluences()
        {
            base.RegisterUiInfluences();

            // The base has already bound PlayButton to the full-screen mode selection, so this
            // later call aims it at the popup version and carries the popups group as its
            // argument.
            UserActionsBinder.OverrideUiInfluenceListener(
                                            new ButtonPressedUiInfluence(_uiOnScene.PlayButton),
                                            ButtonCommandTypes.OpenModeSelectionPopup,
                                            new CustomObject(_smallScreenUi.HomeScenePopupsGroup)
                                            );

            UserActionsBinder.OverrideUiInfluenceListener(
                                            new ButtonPressedUiInfluence(_smallScreenUi.OpenMissionsButton),
                                            ButtonCommandTypes.OpenMissionsPopup,
                                            new CustomObject(_smallScreenUi.HomeScenePopupsGroup)
                                            );

            UserActionsBinder.OverrideUiInfluenceListener(
                                            new ButtonPressedUiInfluence(_smallScreenUi.OpenBoosterOpenerButton),
                                            ButtonCommandTypes.OpenPacksScene
                                            );
        }

        protected override void RegisterKeyActions()
        {
            base.RegisterKeyActions();

            // Returns the Return key to match the PlayButton binding above, with the same popups
            // group argument.
            UserActionsBinder.OverrideKeyListener(
                                            KeyCode.Return,
                                            ActionTypes.Down,
                                            ButtonCommandTypes.OpenModeSelectionPopup,
                                            new CustomObject(_smallScreenUi.HomeScenePopupsGroup)
                                            );
        }
    }
}
