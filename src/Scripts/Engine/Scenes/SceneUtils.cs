/*
 * Builds full scene asset paths as folder + name + ".unity", e.g. GameScene in the large-screen
 * folder becomes Assets/Scenes/Include/largescreen/GameScene.unity. The one-argument overload uses
 * a folder chosen once, in the static constructor, from Versions.IsSmallScreen.
 */
using System.Linq;

namespace Assets.Scripts.Engine.Scenes
{
    public class SceneUtils
    {
        private static IScenesDescription _description;

        static SceneUtils()
        {
            if (Versions.IsSmallScreen)
            {
                _description = new SmallScreenScenesDescription();
            }
            else
            {
                _description = new LargeScreenScenesDescription();
            }
        }

        private const string SCENES_EXT = ".unity";

        public static string[] FullPathsFromRelativePaths(string[] relativePaths, IScenesDescription description)
        {
            
            return relativePaths.Select(relativePath => description.ScenesPath + relativePath + SCENES_EXT).ToArray();
        }

        public static string[] FullPathsFromRelativePaths(string[] relativePaths)
        {
            return FullPathsFromRelativePaths(relativePaths, _description);
        }

        public static string GetInclusiveBundleNameForScene(string sceneName)
        {
            // A scene's bundle name is its lowercased scene name, e.g. HomeScene gives homescene.
            return sceneName.ToLower();
        }
    }
}
