namespace Assets.Scripts.Engine
{
    using Assets.Scripts.AssetManagement;
    using Assets.Scripts.Engine.Scenes;
    using UnityEngine;

    /// <summary>
    /// The launcher scene's root: prepares the resource database and the asset manager, registers the
    /// developer console's commands, then loads the splash scene.
    /// </summary>
    public class InitialLoaderScript : MonoBehaviour
    {
        private void Awake()
        {
            SimpleSingleton<ResourceManager>.Instance.InitDataBase();
            UnitySingleton<AssetManager>.Instance.Init();
            new Console.ConsoleCommands().RegisterCommands();
        }

        private void Start()
        {
            SimpleSingleton<ResourceManager>.Instance.LoadScene(ScenesList.SPLASH_SCENE);
        }
    }
}
