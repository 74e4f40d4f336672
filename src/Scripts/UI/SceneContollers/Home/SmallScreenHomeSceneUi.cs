/*
 * Holds the public references that SmallScreenHomeSceneRoot reads to set up mobile animations,
 * popups and extra buttons.
 */
using Assets.Scripts.Engine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.SceneContollers.Home
{
    public class SmallScreenHomeSceneUi : NoSingleton<SmallScreenHomeSceneUi>
    {
        public SmallScreenHomeSceneAnimations HomeSceneAnimations;

        public HomeScenePopupsGroup HomeScenePopupsGroup;

        public Button OpenMissionsButton;

        public Button OpenBoosterOpenerButton;

        public Button BackButton;
    }
}
