/*
 * Holds inspector references to the small-screen info button and popup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.SceneContollers.BoosterOpener
{
    public class SmallScreenBoosterOpenerSceneUi : MonoBehaviour
    {
        public Button InfoButton;
        public GameObject InfoPopup;
    }
}
