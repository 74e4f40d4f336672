/*
 * Names every scene of the build and derives subsets from it: scenes in the binary, tutorial
 * scenes, and their complements. Each property builds a new array on every read. The Get methods
 * filter AllScenes and keep its order. The FullPaths methods turn names into asset paths for the
 * small- or large-screen scene folder through SceneUtils.
 */
using System.Collections.Generic;
using UniLinq;

namespace Assets.Scripts.Engine.Scenes
{
    public class ConcreteScenes
    {
        public static string[] AllScenes
        {
            get
            {
                // The order here sets the order of every list derived from it.
                return new[]
                    {
                        ScenesList.FIRST_SCENE,
                        ScenesList.SPLASH_SCENE,
                        ScenesList.CONNECT_SCENE,
                        ScenesList.GAME_SCENE,
                        ScenesList.MAIN_MENU,
                        ScenesList.DECK_BUILDER,
                        ScenesList.PACKS_SCENE,
                        ScenesList.HOME_SCREEN,
                        ScenesList.REGISTRATION_SCENE,
                        ScenesList.RAID_SCENE,
                    };
            }
        }

        public static string[] TutorialScenes
        {
            get
            {
                return new[]
                {
                    ScenesList.SPLASH_SCENE,
                    ScenesList.GAME_SCENE,
                };
            }
        }

        public static string[] ScenesInBinary
        {
            get
            {
                return new[]
                    {
                        ScenesList.FIRST_SCENE,
                    };
            }
        }

        /// <summary>
        /// All scenes not in ScenesInBinary, which with the current lists is the nine scenes other
        /// than FIRST_SCENE.
        /// </summary>
        public static string[] GetExcludedScenesInBinary()
        {
            var allScenesList = new List<string>();
            foreach (var sceneName in AllScenes)
            {
                // Contains here is the LINQ extension on the array, from UniLinq.
                if (!ScenesInBinary.Contains(sceneName))
                {
                    allScenesList.Add(sceneName);
                }
            }
            
            return allScenesList.ToArray();
        }

        /// <summary>
        /// All scenes except SPLASH_SCENE and GAME_SCENE, so eight of the ten.
        /// </summary>
        public static string[] GetExcludedTutorialScenes()
        {
            var excludedScenes = new List<string>();
            foreach (var sceneName in AllScenes)
            {
                if (!TutorialScenes.Contains(sceneName))
                {
                    excludedScenes.Add(sceneName);
                }
            }
            
            return excludedScenes.ToArray();
        }

        /// <summary>
        /// Unlike the two methods above, this keeps scenes that are in either list, giving
        /// FIRST_SCENE, SPLASH_SCENE and GAME_SCENE in that order.
        /// </summary>
        public static string[] GetExcludedBundledScenes()
        {
            var excludedScenes = new List<string>();
            foreach (var sceneName in AllScenes)
            {
                if (TutorialScenes.Contains(sceneName) || ScenesInBinary.Contains(sceneName))
                {
                    excludedScenes.Add(sceneName);
                }
            }
            
            return excludedScenes.ToArray();
        }

        public static string[] AllScenesFullPaths(bool isSmallScreen)
        {
            var scenesPaths = AllScenes;
            // The caller picks the folder here, unlike SceneUtils' one-argument overload. For
            // example, HomeScene with false becomes
            // Assets/Scenes/Include/largescreen/HomeScene.unity.
            IScenesDescription description = isSmallScreen ? new SmallScreenScenesDescription() as IScenesDescription : new LargeScreenScenesDescription();

            return SceneUtils.FullPathsFromRelativePaths(scenesPaths, description);
        }

        public static string[] ScenesInBinaryFullPaths(bool isSmallScreen)
        {
            var scenesPaths = ScenesInBinary;
            // Same folder choice as above, applied to the binary scenes only.
            IScenesDescription description = isSmallScreen ? new SmallScreenScenesDescription() as IScenesDescription : new LargeScreenScenesDescription();

            return SceneUtils.FullPathsFromRelativePaths(scenesPaths, description);
        }
    }
}
