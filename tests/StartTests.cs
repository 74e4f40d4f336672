/*
 * Drives the client through launch and scene changes with the ClientTest harness. Each test starts
 * or signs in, then steps the engine with RunUntil until a scene name or UI object appears, and
 * checks the SceneLoader and GlobalManager singletons.
 */
using Assets.Dependencies;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.Scenes;
using Assets.Scripts.Events;
using Assets.Scripts.Game;
using Assets.Scripts.UI.Core.ButtonCommands;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The start: launcher, splash scene, scene loader; scene navigation and the button commands.</summary>
    public class StartTests : ClientTest
    {
        [Fact]
        public void ColdStartWithoutServerShowsConnectionProblemAndQuitsOnClose()
        {
            // NoServer runs before StartClient so the very first connection attempt already has no
            // server to reach.
            NoServer();
            StartClient();

            Assert.True(RunUntil(() => Find("ContentText") != null));
            Assert.Equal("SplashScene", ActiveScene);
            Assert.True(UnitySingleton<SceneLoader>.HasInstance());
            Assert.True(SimpleSingleton<GlobalManager>.Instance.Requests.Count > 0);
            Assert.Equal("sorry_connection_problems", Find("ContentText").GetComponent<Text>().text);

            // Closing this dialog is what sets EngineLoop.QuitRequested.
            Player.Player.Click("CloseButton");
            Assert.True(EngineLoop.QuitRequested);
        }

        [Fact]
        public void LogoutEventResetsTheSessionStateOfGlobalManager()
        {
            GlobalManager manager = SimpleSingleton<GlobalManager>.Instance;
            // Clearing first means any entry counted afterwards was added by the logout handling
            // itself.
            manager.Requests.Clear();

            GlobalRoot.Instance.EventsManager.Notify(EventTypes.Logout);

            Assert.True(manager.Requests.Count > 0);
        }

        [Fact]
        public void GoingToAnotherSceneAfterSignInPassesThroughTheSplashScene()
        {
            SignInAsGuest();

            GlobalRoot.Instance.ButtonCommandsStorage.Execute(ButtonCommandTypes.OpenDeckBuilder, CustomObject.Empty);

            // Navigation goes to the splash scene first. The 5f limit covers that first hop, and
            // the second RunUntil waits for the target scene to load.
            Assert.True(RunUntil(() => ActiveScene == "SplashScene", 5f));
            Assert.True(RunUntil(() => ActiveScene == "DeckBuilderScene"));
            // OldSceneName still names the scene that was left, HomeScene, where guest sign-in
            // lands.
            Assert.Equal("HomeScene", UnitySingleton<SceneLoader>.Instance.OldSceneName);
        }

        [Fact]
        public void ButtonCommandsRunTheirRegisteredActionAnOverrideInsteadAndUndefinedNothing()
        {
            IButtonCommandsStorage commands = GlobalRoot.Instance.ButtonCommandsStorage;
            int overridden = 0;

            // Undefined must run without throwing; nothing is asserted on it.
            commands.Execute(ButtonCommandTypes.Undefined, CustomObject.Empty);
            commands.AddActionOverride(ButtonCommandTypes.OpenModeSelectionScreen, new ButtonCommand(o => overridden++));
            commands.Execute(ButtonCommandTypes.OpenModeSelectionScreen, CustomObject.Empty);
            Assert.Equal(1, overridden);
            // The override replaced the default action, so no SceneLoader was created.
            Assert.False(UnitySingleton<SceneLoader>.HasInstance());

            commands.RemoveActionOverride(ButtonCommandTypes.OpenModeSelectionScreen);
            commands.Execute(ButtonCommandTypes.OpenModeSelectionScreen, CustomObject.Empty);
            // With the override removed, the default action runs again: the counter stays at 1 and
            // the loader targets ModeSelectionScene.
            Assert.Equal(1, overridden);
            Assert.Equal("ModeSelectionScene", UnitySingleton<SceneLoader>.Instance.SceneName);
        }
    }
}
