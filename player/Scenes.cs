using Assets.Scripts.Engine;
using Assets.Scripts;
using Assets.Scripts.Game;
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
        public const string Launcher = "_LauncherScene";

        public static void Register()
        {
            EngineLoop.RegisterScene(Launcher, typeof(InitialLoaderScript));
            EngineLoop.RegisterScene("SplashScene", typeof(SplashLoader), typeof(SplashSceneController), typeof(EventSystem));
        }
    }
}
