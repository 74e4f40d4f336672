/*
 * Shows the current card back on a pack's image and forwards clicks to the pack scene controller
 * when one is assigned.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.SceneContollers.BoosterOpener
{
    public class PackShirt : MonoBehaviour
    {
        public Button CorrespondingButton { get; private set; }

        public PackSceneController PackSceneController;
        
        public void Awake()
        {
            CorrespondingButton = this.GetComponent<Button>();
            // The sprite is taken once in Awake, so later card-back changes do not reach an
            // existing instance.
            this.GetComponent<Image>().sprite = UnitySingleton<ShirtManager>.Instance.GetCurrentCardShirtSprite();
        }

        public void OnClick()
        {
            if (PackSceneController != null)
            {
                PackSceneController.OnBoosterClick();
            }
        }
    }
}
