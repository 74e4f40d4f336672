/*
 * Holds the inspector-assigned references that RaidSceneRoot initializes and wires during scene
 * construction.
 */
using Assets.Scripts.Raid;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.SceneContollers.Raid
{
    public class RaidSceneUi : MonoBehaviour
    {
        public HeroSelector HeroSelector;
        public RaidSceneController RaidSceneController;
        public DisplayStatistics DisplayStatistics;
        public Button BackButton;
    }
}
