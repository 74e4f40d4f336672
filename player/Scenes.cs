/*
 * Registers every scene by name with EngineLoop, passing the component types that scene's file
 * holds; the launcher's name is also exposed as a constant for other code.
 */
using Assets.Scripts;
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Popups;
using Assets.Scripts.UI.SceneContollers.Authorization;
using Assets.Scripts.UI.SceneContollers.BoosterOpener;
using Assets.Scripts.UI.SceneContollers.DeckBuilder;
using Assets.Scripts.UI.SceneContollers.Home;
using Assets.Scripts.UI.SceneContollers.Raid;
using Assets.Scripts.UI.SceneContollers.Game;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Player
{
    /// <summary>
    /// What the scene files hold that the code needs: each scene's root components. Scenes with UI also hold
    /// their EventSystem.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// The only scene name other code can reach; every other scene name is a string literal
        /// inside Register.
        /// </summary>
        public const string Launcher = "_LauncherScene";

        public static void Register()
        {
            // The launcher lists a single loader type and, unlike the other scenes, no
            // EventSystem.
            EngineLoop.RegisterScene(Launcher, typeof(InitialLoaderScript));
            // The splash scene lists both a loader and a controller ahead of its EventSystem.
            EngineLoop.RegisterScene("SplashScene", typeof(SplashLoader), typeof(SplashSceneController), typeof(EventSystem));
            EngineLoop.RegisterScene("AuthorizationScene", typeof(AuthorizationSceneRoot), typeof(EventSystem));
            // Besides its root and EventSystem, the home scene also lists the instant notification
            // message component.
            EngineLoop.RegisterScene("HomeScene", typeof(HomeSceneRoot), typeof(EventSystem), typeof(InstantNotificationMessage));
            EngineLoop.RegisterScene("DeckBuilderScene", typeof(DeckBuilderSceneRoot), typeof(EventSystem));
            EngineLoop.RegisterScene("RaidScene", typeof(RaidSceneRoot), typeof(EventSystem));
            EngineLoop.RegisterScene("BoosterOpenerScene", typeof(BoosterOpenerSceneRoot), typeof(EventSystem));
            // Battle
            EngineLoop.RegisterScene("GameScene", typeof(tk2dCamera), typeof(Assets.Scripts.Game.History.HistoryVisualizer), typeof(TestGameSceneInit), typeof(GameSceneRoot), typeof(EventSystem),
                typeof(Assets.Scripts.Effects.BackgroundEffectsController)); // UI: the background effects object of the game scene
            // Matchmaking
            EngineLoop.RegisterScene("ModeSelectionScene", typeof(Assets.Scripts.UI.SceneContollers.ModeSelection.ModeSelectionSceneRoot), typeof(EventSystem));
        }
    }
}
