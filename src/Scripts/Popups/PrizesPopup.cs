/*
 * Switches the popup's inspector-assigned canvas to screen-space overlay, drawn at sorting order
 * 4.
 */
using UnityEngine;

namespace Assets.Scripts.Popups
{
    public class PrizesPopup : MonoBehaviour
    {
#pragma warning disable 649
        [SerializeField]
        private Canvas _canvas;
#pragma warning restore 649

        public void SetOverlayCanvasSettings()
        {
            _canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            _canvas.sortingOrder = 4;
        }
    }
}
