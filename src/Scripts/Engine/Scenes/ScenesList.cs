/*
 * Scene names used by the loader and the scene lists. Each is a file name without folder or
 * ".unity" extension, which SceneUtils adds. Some differ from their constant's name, e.g.
 * MAIN_MENU is ModeSelectionScene.
 */
namespace Assets.Scripts.Engine.Scenes
{
    public class ScenesList
    {
        public const string FIRST_SCENE = "_LauncherScene";
        public const string SPLASH_SCENE = "SplashScene";
        public const string HOME_SCREEN = "HomeScene";
        public const string MAIN_MENU = "ModeSelectionScene";
        public const string CONNECT_SCENE = "AuthorizationScene";
        public const string GAME_SCENE = "GameScene";
        public const string PACKS_SCENE = "BoosterOpenerScene";
        public const string DECK_BUILDER = "DeckBuilderScene";
        public const string RAID_SCENE = "RaidScene";
        public const string REGISTRATION_SCENE = "RegistrationScene";
    }
}
